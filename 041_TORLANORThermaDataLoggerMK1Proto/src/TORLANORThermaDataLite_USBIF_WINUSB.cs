/*
 * Implements the same transport members over a WinUSB device from LibUsbDotNet, forwarding
 * language and string queries straight to the device. OpenEndpoints opens endpoint 1 for reading
 * and for writing, and it turns incoming data events into TriggerDataReceived calls. It must run
 * before Write, which uses the writer it creates.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;
using LibUsbDotNet.WinUsb;
using System;
using System.Linq;
using System.Text;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
	/// <summary>
	/// Access to the logger through the WinUSB driver.
	/// </summary>
	internal sealed class TORLANORThermaDataLite_USBIF_WINUSB : TORLANOR_ThermaDataLite_USBIF
	{
		private const ErrorCode WriteFailedErrorCode = unchecked((ErrorCode)(-16355));

		private WinUsbDevice _device = null;
		public static bool Open(string devicePath, out TORLANOR_ThermaDataLite_USBIF device)
		{
			var idv = new TORLANORThermaDataLite_USBIF_WINUSB();

			if (WinUsbDevice.Open(devicePath, out idv._device))
			{
				device = idv;
				return true;
			}
			device = null;
			return false;
		}

		public override void GetLangIDs(out short[] langIDs)
		{
			_device.GetLangIDs(out langIDs);
		}

		public override bool GetString(out string destination, short langID, byte stringNumber)
		{
			return _device.GetString(out destination, langID, stringNumber);
		}

		public override void OpenEndpoints()
		{
			// 64 is the size of the reader's buffer.
			reader = _device.OpenEndpointReader(ReadEndpointID.Ep01, 64);
			writer = _device.OpenEndpointWriter(WriteEndpointID.Ep01);
			reader.DataReceived += Reader_DataReceived;
			reader.DataReceivedEnabled = true;
		}

		private void Reader_DataReceived(object sender, EndpointDataEventArgs e)
		{
			TriggerDataReceived(e.Buffer, e.Count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (writer != null)
				{
					writer.Dispose();
					writer = null;
				}
				if (reader != null)
				{
					reader.Dispose();
					reader = null;
				}
				if (_device != null)
				{
					// Both endpoints are disposed before the device is closed.
					_device.Close();
					_device = null;
				}
			}
		}

		UsbEndpointReader reader;
		UsbEndpointWriter writer;

		public override ErrorCode Write(byte[] source, int i, out int transferLength)
		{
			// Only the device is checked here; the writer stays null until OpenEndpoints has run.
			if (_device != null)
				return writer.Write(source, i, out transferLength);

			transferLength = 0;
			return WriteFailedErrorCode;
		}

		public override int MaxPacketSize0
		{
			get
			{
				// Comes from the device descriptor's endpoint-0 packet size.
				return _device.Info.Descriptor.MaxPacketSize0;
			}
		}
	}
}
