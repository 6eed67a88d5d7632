/*
 * Talks to the logger over USB HID through HidSharp. Open finds the local HID device whose path
 * matches exactly and opens a stream on it. OpenEndpoints must then be called to start a
 * continuous asynchronous read loop, which hands each 65-byte input report to TriggerDataReceived.
 * Write sends fixed 64-byte output reports. Descriptor strings are read through a Windows-only
 * path: it reaches into HidSharp's device object by reflection and calls hid.dll, passing the
 * string index and the result through two fields guarded by a lock.
 */
using HidSharp;
using LibUsbDotNet.Main;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
	internal sealed class TORLANOR_StainlessSteelMK2_USBIF_HID : TORLANOR_StainlessSteelMK2_USBIF
	{
		private HidStream _device;
		private byte GetStringInnerStringID; private string GetStringInnerStringString;

		public static bool Open(string devicePath, out TORLANOR_StainlessSteelMK2_USBIF device)
		{
			IEnumerable<HidDevice> devices = DeviceList.Local.GetHidDevices();

			foreach (HidDevice d in devices)
			{
				// The comparison is ordinal, so paths must match exactly, case included. A
				// matching device that fails to open is skipped and the search continues.
				if (string.Compare(d.DevicePath, devicePath, StringComparison.Ordinal) == 0)
				{
					TORLANOR_StainlessSteelMK2_USBIF_HID hiddevice = new TORLANOR_StainlessSteelMK2_USBIF_HID();

					if (d.TryOpen(out hiddevice._device))
					{
						device = hiddevice;
						return true;
					}
				}
			}

			device = null;
			return false;
		}

		private class NativeMethods
		{
			[DllImport("hid.dll", CharSet = CharSet.Auto, SetLastError = true)]
			internal static extern Boolean HidD_GetIndexedString(IntPtr HidDeviceObject, UInt32 StringIndex, StringBuilder Buffer, Int32 BufferLength);
		}

		public override void GetLangIDs(out Int16[] langIDs)
		{
			// Returns a single entry of zero; GetString ignores langID.
			langIDs = new short[1];
		}

		public override bool GetString(out string destination, Int16 langID, byte stringNumber)
		{
			// Indices 1, 2 and 3 report success even when the read yields an empty string. Index
			// 170 succeeds only with a non-empty result, and any other index fails.
			if (stringNumber == 1)
			{
				destination = GetString(_device.Device, 1);
				return true;
			}
			else if (stringNumber == 2)
			{
				destination = GetString(_device.Device, 2);
				return true;
			}
			else if (stringNumber == 3)
			{
				destination = GetString(_device.Device, 3);
				return true;
			}
			else if (stringNumber == 170)
			{
				destination = GetString(_device.Device, 170);
				return !string.IsNullOrEmpty(destination);
			}
			else
			{
				destination = string.Empty;
				return false;
			}
		}

		private ReaderWriterLockSlim rwls = new ReaderWriterLockSlim();

		private string GetString(HidDevice device, int v)
		{
			// Only HidSharp's Windows device type is probed for the non-public TryOpenToGetInfo.
			// Other device types, or a missing method, give an empty string.
			if (device.GetType().Name.Contains("WinHidDevice"))
			{
				MethodInfo TryOpenToGetInfo_method =  device.GetType().GetMethod("TryOpenToGetInfo", BindingFlags.Instance | BindingFlags.NonPublic);

				if (TryOpenToGetInfo_method != null)
				{
					// The callback receives only a handle, so the index and the result travel
					// through instance fields. The write lock stops concurrent calls from
					// overwriting each other's index or result.
					rwls.EnterWriteLock();
					try
					{
						GetStringInnerStringID = (byte)v;
						object rv = TryOpenToGetInfo_method.Invoke(device, new object[] { (Func<IntPtr, bool>)this.GetStringInner });
						if ((bool)rv)
							return GetStringInnerStringString;
						else
							return string.Empty;
					}
					finally
					{
						rwls.ExitWriteLock();
					}
				}
			}
			
			return string.Empty;
		}

		private bool GetStringInner(IntPtr handle)
		{
			StringBuilder sb = new StringBuilder(128);
			if (NativeMethods.HidD_GetIndexedString(handle, GetStringInnerStringID, sb, sb.Capacity))
			{
				GetStringInnerStringString = sb.ToString();
				return true;
			}
			else
			{
				Int32 lasterr = Marshal.GetLastWin32Error();
				// Because this is thrown inside a reflection Invoke, it reaches GetString's caller
				// wrapped in a TargetInvocationException.
				throw new System.ComponentModel.Win32Exception(lasterr);
			}
		}

		private readonly byte[] inputBuffer = new byte[65];

		public override void OpenEndpoints()
		{
			_device.BeginRead(inputBuffer, 0, 65, ReadFinished, null);
		}

		private void ReadFinished(IAsyncResult ar)
		{
			if (ar.IsCompleted)
			{
				try
				{
					// A timeout starts the read again. Any other error is traced and ends the
					// loop, because no new read is started.
					_device.EndRead(ar);
				}
				catch (TimeoutException)
				{
					// No report within the stream's read timeout: nothing to deliver, read again.
					_device?.BeginRead(inputBuffer, 0, 65, ReadFinished, null);
					return;
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Read failed: " + ex.Message);
					return;
				}

				TriggerDataReceived(inputBuffer, 65);

				for (int cnt = 1; cnt < 65; cnt++)
					inputBuffer[cnt] = 0; // padd with 0 because the next buffer might not fill entirely

				// After Dispose, _device is null, so the loop stops here instead of throwing.
				_device?.BeginRead(inputBuffer, 0, 65, ReadFinished, null);
			}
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
				Trace.WriteLine("Sending: " + BitConverter.ToString(source));
				// The first 64 bytes of source are sent. Any exception becomes IoFailed with zero
				// bytes transferred.
				_device.Write(source, 0, 64);
				transferLength = 64;
				return ErrorCode.Ok;
			}
			catch
			{
				transferLength = 0;
				return ErrorCode.IoFailed;
			}
		}
		
		public override Int32 MaxPacketSize0
		{
			get
			{
				// The device's largest output report length, as HidSharp reports it.
				return _device.Device.GetMaxOutputReportLength();
			}
		}
	}
}
