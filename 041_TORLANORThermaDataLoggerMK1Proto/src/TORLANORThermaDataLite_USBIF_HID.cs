/*
 * Talks to the logger over a HID connection opened through HidSharp, implementing the base
 * transport's string, read, write and packet-size members. Open scans the local HID devices for an
 * exact path match and opens a stream on it. OpenEndpoints then starts a read loop that re-arms
 * itself from its own completion callback. Descriptor strings are fetched only when the device
 * object is HidSharp's Windows implementation: the code reflects into it and runs a native
 * HidD_GetIndexedString call on the handle it supplies. A write lock guards the fields shared with
 * that callback.
 */
using HidSharp;
using LibUsbDotNet.Main;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
	/// <summary>
	/// Access to the logger through the HID driver.
	/// </summary>
	internal sealed class TORLANORThermaDataLite_USBIF_HID : TORLANOR_ThermaDataLite_USBIF
	{
		/// <summary>
		/// Returned by Write when the HID stream throws; the cast is unchecked because the value is
		/// negative.
		/// </summary>
		private const ErrorCode WriteFailedErrorCode = unchecked((ErrorCode)(-16355));

		private class NativeMethods
		{
			[DllImport("hid.dll", EntryPoint = "HidD_GetIndexedString", CharSet = CharSet.Auto, SetLastError = true)]
			internal static extern bool HidD_GetIndexedString(IntPtr HidDeviceObject, uint StringIndex, StringBuilder Buffer, int BufferLength);
		}

		private ReaderWriterLockSlim rwls = new ReaderWriterLockSlim();

		private HidSharp.HidStream _device = null;

		/// <summary>
		/// The comparison is ordinal, so the path must match exactly, including case. If a matching
		/// device fails to open, the scan continues; when nothing opens, the method returns false
		/// with device set to null.
		/// </summary>
		public static bool Open(string devicePath, out TORLANOR_ThermaDataLite_USBIF device)
		{
			var devices = DeviceList.Local.GetHidDevices();

			foreach (var d in devices)
				if (string.Compare(d.DevicePath, devicePath, StringComparison.Ordinal) == 0)
				{
					var idv = new TORLANORThermaDataLite_USBIF_HID();
					if (d.TryOpen(out idv._device))
					{
						device = idv;
						return true;
					}
				}

			device = null;
			return false;
		}

		public override void GetLangIDs(out short[] langIDs)
		{
			// The HID path offers no language list: the caller gets one entry holding 0, and
			// GetString ignores langID.
			langIDs = new short[1];
		}

		public override bool GetString(out string destination, short langID, byte stringNumber)
		{
			// Indexes 1 to 3 report success even when the lookup yields an empty string. Only 0xaa
			// treats an empty result as failure, and any other index returns false with an empty
			// string.
			if (stringNumber == 1)
			{
				destination = GetString(_device.Device, 1);
				return true;
			}
			else if(stringNumber == 2)
			{
				destination = GetString(_device.Device, 2);
				return true;
			}
			else if (stringNumber == 3)
			{
				destination = GetString(_device.Device, 3);
				return true;
			}
			else if (stringNumber == 0xaa)
			{
				destination = GetString(_device.Device, 0xaa);
				return !string.IsNullOrEmpty(destination);
			}
			destination = string.Empty;
			return false; // no other strings accepted
		}

		private string GetString(HidDevice device, int v)
		{
			// only works for WINDOWS drivers
			
			if (device.GetType().Name.Contains("WinHidDevice"))
			{
				var result = device.GetType().GetMethod("TryOpenToGetInfo", BindingFlags.NonPublic | BindingFlags.Instance);

				if (result != null)
				{
					// The lock serializes callers because the string index and the result travel
					// through instance fields that GetStringInner reads and writes. A
					// Win32Exception thrown there reaches the caller wrapped by reflection.
					rwls.EnterWriteLock();
					try
					{
						GetStringInnerStringID = (byte)v;
						var success = (bool)result.Invoke(device, new object[] { new Func<IntPtr, bool>(GetStringInner) });
						return success ? GetStringInnerStringString : string.Empty;
					}
					finally
					{
						rwls.ExitWriteLock();
					}
				}
			}

			return string.Empty;
		}

		byte GetStringInnerStringID;
		string GetStringInnerStringString;

		bool GetStringInner(IntPtr handle)
		{
			// The length passed to the native call is this 128-character capacity.
			var buf = new StringBuilder(128);
			if (NativeMethods.HidD_GetIndexedString(handle, GetStringInnerStringID, buf, buf.Capacity))
			{
				GetStringInnerStringString = buf.ToString();
				return true;
			}

			var errorno = Marshal.GetLastWin32Error();
			throw new Win32Exception(errorno);
		}

		private void ReadFinished(IAsyncResult ar)
		{
			if(ar.IsCompleted)
			{
				int count;
				try
				{
					count = _device?.EndRead(ar) ?? 0;
				}
				catch (TimeoutException)
				{
					count = 0;
				}
				catch (Exception)
				{
					// Any failure other than a timeout ends the read loop, because no new read is
					// started.
					return;
				}
				if (count > 0)
					TriggerDataReceived(inputBuffer, count);
				for (int i = 1; i < 65; ++i)
					inputBuffer[i] = 0;
				// Byte 0 is left as it was, and bytes 1 to 64 are cleared above. After Dispose
				// sets _device to null, the count is 0 and this call is skipped, which ends the
				// loop.
				_device?.BeginRead(inputBuffer, 0, 65, new AsyncCallback(ReadFinished), null);
			}
		}

		/// <summary>
		/// 65 bytes: the report ID byte plus a 64-byte report.
		/// </summary>
		readonly byte[] inputBuffer = new byte[65];

		public override void OpenEndpoints()
		{
			_device.BeginRead(inputBuffer, 0, 65, new AsyncCallback(ReadFinished), null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (rwls != null)
				{
					rwls.Dispose();
					rwls = null;
				}
				
				_device.Dispose();
				_device = null;
			}
		}

		public override ErrorCode Write(byte[] source, int i, out int transferLength)
		{
			try
			{
				// Always sends the first 64 bytes of source and ignores i; on success it reports
				// 64 bytes written.
				_device.Write(source, 0, 64);
				transferLength = 64;
				return ErrorCode.Success;
			}
			catch
			{
				transferLength = 0;
				return WriteFailedErrorCode;
			}
		}

		public override int MaxPacketSize0
		{
			get
			{
				// Reported as the HID output report length rather than as a descriptor field.
				return _device.Device.GetMaxOutputReportLength();
			}
		}
	}
}
