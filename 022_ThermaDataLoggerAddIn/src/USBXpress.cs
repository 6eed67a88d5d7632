/*
 * Wraps the native SiUSBXp.dll in static methods that cast each native integer status to
 * ReturnCodes. Open, Close, Read and Write share the static drivVer. The first of them to run
 * fills it once through GetSupportVersion, which may also warn with a message box. Its major
 * number then picks the native signature: the older form for 2, or the form with an extra
 * overlapped argument for 3. Open fills a handle that the other device calls take, and Close sets
 * it back to IntPtr.Zero. The other methods turn .NET values (bools, StopBits, Parity, enums) into
 * the bytes and shorts the DLL expects.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Windows.Forms;

namespace ThermaDataLoggerAddIn {
	class USBXpress {

		/// <summary>
		/// P/Invoke declarations for the DLL. Pairs with suffixes _2 and _3 bind one native entry
		/// point (EntryPoint) under two signatures, so the wrapper can call whichever layout the
		/// installed version uses.
		/// </summary>
		private class NativeMethods {
			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetNumDevices(ref Int32 NumDevices);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetProductString(Int32 DeviceNumber, StringBuilder DeviceString, Int32 flags);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Open(Int32 dwDevice, ref IntPtr cyHandle);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Close", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Close_3(IntPtr cyHandle);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Close", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Close_2(ref IntPtr cyHandle);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetDLLVersion(ref Int32 HighVersion, ref Int32 LowVersion);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetDriverVersion(ref Int32 HighVersion, ref Int32 LowVersion);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Read", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Read_2(IntPtr cyHandle, [Out] byte[] lpBuffer, Int32 dwBytesToRead, ref Int32 lpdwBytesReturned);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Read", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Read_3(IntPtr cyHandle, [Out] byte[] lpBuffer, Int32 dwBytesToRead, ref Int32 lpdwBytesReturned, IntPtr overlapped);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Write", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Write_2(IntPtr cyHandle, [In] byte[] lpBuffer, Int32 dwBytesToWrite, ref Int32 lpdwBytesWritten);

			[DllImport("SiUSBXp.dll", EntryPoint = "SI_Write", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_Write_3(IntPtr cyHandle, [In] byte[] lpBuffer, Int32 dwBytesToWrite, ref Int32 lpdwBytesWritten, IntPtr overlapped);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_DeviceIOControl(IntPtr cyHandle, Int32 dwIoControlCode, byte[] lpInBuffer, Int32 dwBytesToRead, byte[] lpOutBuffer, Int32 dwBytesToWrite, ref Int32 lpdwBytesSucceeded);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_FlushBuffers(IntPtr cyHandle, byte FlushTransmit, byte FlushReceive);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_SetTimeouts(UInt32 dwReadTimeout, UInt32 dwWriteTimeout);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetTimeouts(ref UInt32 lpdwReadTimeout, ref UInt32 lpdwWriteTimeout);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_CheckRXQueue(IntPtr cyHandle, ref Int32 lpdwNumBytesInQueue, ref Int32 lpdwQueueStatus);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_SetBaudRate(IntPtr cyHandle, Int32 dwBaudRate);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			[Obsolete("use SI_SetBaudRate instead", true)]
			public static extern int SI_SetBaudDivisor(IntPtr cyHandle, Int16 wBaudDivisor);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_SetLineControl(IntPtr cyHandle, Int16 wLineControl);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_SetFlowControl(IntPtr cyHandle, byte bCTS_MaskCode, byte bRTS_MaskCode, byte bDTR_MaskCode, byte bDSR_MaskCode, byte bDCD_MaskCode, 
			[MarshalAs(UnmanagedType.Bool)]bool bFlowXonXoff);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetModemStatus(IntPtr cyHandle, ref byte ModemStatus);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_ReadLatch(IntPtr cyHandle, ref byte lpbLatch);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_WriteLatch(IntPtr cyHandle, byte bMask, byte bLatch);

			[DllImport("SiUSBXp.dll", CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern int SI_GetPartNumber(IntPtr cyHandle, ref byte lpbPartNum);
		}

		/// <summary>
		/// Codes from SI_INVALID_HANDLE onward count up by one, so SI_SYSTEM_ERROR_CODE is 12 and
		/// SI_WRITE_TIMED_OUT is 14. A native value not listed here still casts, as an unnamed enum
		/// value.
		/// </summary>
		public enum ReturnCodes : int {
			SI_SUCCESS = 0x00,
			SI_DEVICE_NOT_FOUND = 0xFF,
			SI_INVALID_HANDLE = 0x01,
			SI_READ_ERROR,
			SI_RX_QUEUE_NOT_READY,
			SI_WRITE_ERROR,
			SI_RESET_ERROR,
			SI_INVALID_PARAMETER,
			SI_INVALID_REQUEST_LENGTH,
			SI_DEVICE_IO_FAILED,
			SI_INVALID_BAUDRATE,
			SI_FUNCTION_NOT_SUPPORTED,
			SI_GLOBAL_DATA_ERROR,
			SI_SYSTEM_ERROR_CODE,
			SI_READ_TIMED_OUT,
			SI_WRITE_TIMED_OUT
		}

		/// <summary>
		/// Several names share a value (0, 1 and 2 each appear twice), so a raw value means
		/// different things depending on which pin it is given for in SetFlowControl.
		/// </summary>
		public enum IOPinCharacteristics : int {
			SI_HELD_INACTIVE = 0x00,
			SI_HELD_ACTIVE = 0x01,
			SI_FIRMWARE_CONTROLLED = 0x02,
			SI_RECEIVE_FLOW_CONTROL = 0x02,
			SI_TRANSMIT_ACTIVE_SIGNAL = 0x03,
			SI_STATUS_INPUT = 0x00,
			SI_HANDSHAKE_LINE = 0x01
		}

		public enum WhatToReturn : int {
			SI_RETURN_SERIAL_NUMBER = 0x00,
			SI_RETURN_DESCRIPTION = 0x01,
			SI_RETURN_LINK_NAME = 0x02,
			SI_RETURN_VID = 0x03,
			SI_RETURN_PID = 0x04
		}

		/// <summary>
		/// Each member is a single bit, so members can be OR-ed into one mask byte.
		/// </summary>
		public enum GPIOPinValues : int {
			SI_GPIO_0 = 0x01,
			SI_GPIO_1 = 0x02,
			SI_GPIO_2 = 0x04,
			SI_GPIO_3 = 0x08
		}

		/// <summary>
		/// SI_RX_NO_OVERRUN and SI_RX_EMPTY are both 0, so a status of 0 means both at once.
		/// Overrun (1) and ready (2) are separate bits.
		/// </summary>
		public enum RXQueueStatus : int {
			SI_RX_NO_OVERRUN = 0x00,
			SI_RX_EMPTY = 0x00,
			SI_RX_OVERRUN = 0x01,
			SI_RX_READY = 0x02
		}

		public enum Versions : int {
			CP2101 = 1,
			CP2102 = 2,
			CP2103 = 3
		}

		/// <summary>
		/// Holds the raw modem-status byte, with one bit per line. For example, 0x31 makes
		/// DTRstate, CTSstate and DSRstate true and the rest false. Bits 0x04 and 0x08 have no
		/// property.
		/// </summary>
		public class ModemStatus {
			public ModemStatus() {
			}

			public ModemStatus(byte valuein) {
				value = valuein;
			}

			public static implicit operator ModemStatus(byte valuein) {
				return new ModemStatus(valuein);
			}

			public static implicit operator byte(ModemStatus other) {
				return other.value;
			}

			byte value;

			public bool DTRstate {
				get {
					return (value & 0x01) > 0;
				}
			}

			public bool RTSstate {
				get {
					return (value & 0x02) > 0;
				}
			}

			public bool CTSstate {
				get {
					return (value & 0x10) > 0;
				}
			}

			public bool DSRstate {
				get {
					return (value & 0x20) > 0;
				}
			}

			public bool RIstate {
				get {
					return (value & 0x40) > 0;
				}
			}

			public bool DCDstate {
				get {
					return (value & 0x80) > 0;
				}
			}
		}

		/// <summary>
		/// Only wraps the native count. The device numbers then passed to GetProductString and Open
		/// are expected to fall below it.
		/// </summary>
		public static ReturnCodes GetNumberOfDevices(ref Int32 noDevices) {
			return (ReturnCodes)NativeMethods.SI_GetNumDevices(ref noDevices);
		}

		/// <summary>
		/// The native call writes into the builder's existing capacity as an ANSI string, so the
		/// caller must size the StringBuilder before calling.
		/// </summary>
		public static ReturnCodes GetProductString(Int32 deviceNo, ref StringBuilder deviceBuff, WhatToReturn wtr) {
			return (ReturnCodes)NativeMethods.SI_GetProductString(deviceNo, deviceBuff, (Int32)wtr);
		}

		/// <summary>
		/// Lazily filled cache of the version that GetSupportVersion returns, which is the DLL
		/// version rather than the driver version. It stays null until Open, Close, Read or Write
		/// first runs.
		/// </summary>
		public static Version drivVer;

		/// <summary>
		/// Resolves the version before the first handle is opened, so any mismatch warning appears
		/// at open time.
		/// </summary>
		public static ReturnCodes Open(Int32 deviceNo, ref IntPtr Handle) {
			if (drivVer == null) {
				drivVer = GetSupportVersion();
			}
			return (ReturnCodes)NativeMethods.SI_Open(deviceNo, ref Handle);
		}

		/// <summary>
		/// Splits each 32-bit word into a high and a low 16-bit half, so every part is in 0..65535.
		/// For example, hv 0x00030001 and lv 0x00020005 give 3.1.2.5.
		/// </summary>
		public static Version ConvertRawVersionInfo(Int32 hv, Int32 lv) {
			int major = (int)((hv & 0xffff0000) >> 16);
			int minor = (hv & 0x0000ffff);
			int build = (int)((lv & 0xffff0000) >> 16);
			int revision = (lv & 0x0000ffff);
			return new Version(major, minor, build, revision);
		}

		/// <summary>
		/// Reads the DLL and driver versions, warns if their majors differ, and returns the DLL
		/// version whether or not they match.
		/// </summary>
		public static Version GetSupportVersion() {
			try {
				Int32 hv = 0;
				Int32 lv = 0;
				NativeMethods.SI_GetDLLVersion(ref hv, ref lv);
				Version DLLVer = ConvertRawVersionInfo(hv, lv);

				Int32 hdrv = 0;
				Int32 ldrv = 0;
				Version driverVer;
				if (NativeMethods.SI_GetDriverVersion(ref hdrv, ref ldrv) == 12) {
					driverVer = new Version(3, 0, 0, 1);
				} else {
					driverVer = ConvertRawVersionInfo(hdrv, ldrv);
				}

				if (driverVer.Major != DLLVer.Major) {
					MessageBox.Show("WARNING: The ThermaData Logger device drivers do not match those installed with this application.\r\n" +
									"This application will be unable to communicate with ThermaData loggers until this is fixed.\r\n" +
									"To do this:\r\n\r\n1)\tRemove all ThermaData Logger cradles from the machine" +
									"\r\n2)\tClose ThermaData logger\r\n3)\tUninstall \"ThermaData Logger Cradle Drivers\"" +
									"\r\n4)\tUninstall the ThermaData Logger software\r\n5)\tReinstall the ThermaData Logger software." +
									"\r\n" + "Driver Version: " + driverVer.ToString() + "\r\n" + "DLL Version :" + DLLVer.ToString(),
									"ThermaData Logger", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				return DLLVer;
			} catch (EntryPointNotFoundException) {
				return new Version(2, 0, 0, 0);
			}
		}

		/// <summary>
		/// With a major of 3 the handle goes by value, and with 2 by reference. Both paths then
		/// clear the caller's handle. Any other major leaves the handle untouched and returns
		/// SI_FUNCTION_NOT_SUPPORTED.
		/// </summary>
		public static ReturnCodes Close(ref IntPtr Handle) {
			try {
				ReturnCodes returnCode = ReturnCodes.SI_FUNCTION_NOT_SUPPORTED;

				if (drivVer == null) {
					drivVer = GetSupportVersion();
				}

				if (drivVer.Major == 3) {
					returnCode = (ReturnCodes)NativeMethods.SI_Close_3(Handle);
					Handle = IntPtr.Zero;
				}
				if (drivVer.Major == 2) {
					returnCode = (ReturnCodes)NativeMethods.SI_Close_2(ref Handle);
					Handle = IntPtr.Zero;
				}
				return returnCode;
			} catch (SEHException) { //there is a random exception generated when Version 3.1.0.1 drivers are in use.  I don't know what that exception is, but this catches and passes it.
			}

			return ReturnCodes.SI_INVALID_PARAMETER;
		}

		private static ReturnCodes SiV3Close(IntPtr value) {
			try {
				return (ReturnCodes)NativeMethods.SI_Close_3(value);
			} catch (Exception) {
				return ReturnCodes.SI_SUCCESS;
			}
		}

		/// <summary>
		/// Reads into a scratch array of count bytes, then hands back a fresh array trimmed to
		/// ActualRead. For example, with count 64 and 10 bytes received, buffer has length 10.
		/// </summary>
		public static ReturnCodes Read(IntPtr Handle, out byte[] buffer, Int32 count, ref Int32 ActualRead ) {
			ReturnCodes rc = ReturnCodes.SI_FUNCTION_NOT_SUPPORTED;
			byte[] rawBuffer = new byte[count];

			if (drivVer == null) {
				drivVer = GetSupportVersion();
			}

			if (drivVer.Major == 3) {
				// IntPtr.Zero means no OVERLAPPED structure is supplied to the version 3
				// signature.
				rc = (ReturnCodes)NativeMethods.SI_Read_3(Handle, rawBuffer, count, ref ActualRead, IntPtr.Zero);
			}
			if (drivVer.Major == 2) {
				rc = (ReturnCodes)NativeMethods.SI_Read_2(Handle, rawBuffer, count, ref ActualRead);
			}

			buffer = new byte[ActualRead];
			Array.Copy(rawBuffer, buffer, ActualRead);
			return rc;
		}

		/// <summary>
		/// Always asks to send the whole array. The count actually sent comes back in bytesWritten,
		/// and with any major other than 2 or 3 nothing is sent.
		/// </summary>
		public static ReturnCodes Write(IntPtr Handle, byte[] bytesToWrite, ref Int32 bytesWritten) {
			ReturnCodes rc = ReturnCodes.SI_FUNCTION_NOT_SUPPORTED;

			if (drivVer == null) {
				drivVer = GetSupportVersion();
			}

			if (drivVer.Major == 3) {
				rc = (ReturnCodes)NativeMethods.SI_Write_3(Handle, bytesToWrite, bytesToWrite.Length, ref bytesWritten, IntPtr.Zero);
			}
			if (drivVer.Major == 2) {
				rc = (ReturnCodes)NativeMethods.SI_Write_2(Handle, bytesToWrite, bytesToWrite.Length, ref bytesWritten);
			}

			return rc;
		}

		/// <summary>
		/// Lengths come from the arrays themselves, so both buffers must be non-null.
		/// </summary>
		public static ReturnCodes DeviceIOControl(IntPtr Handle, Int32 ControlCode, byte[] inputBuffer, byte[] outputBuffer, ref Int32 bytesSucceeded) {
			return (ReturnCodes)NativeMethods.SI_DeviceIOControl(Handle, ControlCode, inputBuffer, inputBuffer.Length, outputBuffer, outputBuffer.Length, ref bytesSucceeded);
		}

		/// <summary>
		/// The native call takes bytes, so each flag becomes 1 or 0.
		/// </summary>
		public static ReturnCodes FlushBuffers(IntPtr Handle, bool Transmit, bool Receive) {
			byte xmit;
			if (Transmit) {
				xmit = 1;
			} else {
				xmit = 0;
			}
			byte recv;
			if (Receive) {
				recv = 1;
			} else {
				recv = 0;
			}

			return (ReturnCodes)NativeMethods.SI_FlushBuffers(Handle, xmit, recv);
		}

		/// <summary>
		/// Takes no handle, unlike the device calls around it.
		/// </summary>
		public static ReturnCodes SetTimeouts(UInt32 Read, UInt32 Write) {
			return (ReturnCodes)NativeMethods.SI_SetTimeouts(Read, Write);
		}

		public static ReturnCodes GetTimeouts(ref UInt32 Read, ref UInt32 Write) {
			return (ReturnCodes)NativeMethods.SI_GetTimeouts(ref Read, ref Write);
		}

		public static ReturnCodes CheckRXQueue(IntPtr Handle, ref Int32 NumBytesInQueue, ref Int32 QueueStatus) {
			return (ReturnCodes)NativeMethods.SI_CheckRXQueue(Handle, ref NumBytesInQueue, ref QueueStatus);
		}

		public static ReturnCodes SetBaudRate(IntPtr Handle, int baudRate) {
			return (ReturnCodes)NativeMethods.SI_SetBaudRate(Handle, baudRate);
		}

		/// <summary>
		/// Packs the stop-bit code into the low two bits, parity into bits 4 to 6, and the data-bit
		/// count into the high byte. For example, Two, Odd and 8 gives 0x02 + 0x10 + 0x0800 =
		/// 0x0812.
		/// </summary>
		public static ReturnCodes SetLineControl(IntPtr Handle, StopBits sb, Parity tp, byte bits) {
			short serialControlByte = 0x00;

			switch (sb) {
				// None and One both map to 0, so the two cannot be told apart natively.
				case StopBits.None:
				serialControlByte += 0x00;
				break;
				case StopBits.One:
				serialControlByte += 0x00;
				break;
				case StopBits.OnePointFive:
				serialControlByte += 0x01;
				break;
				case StopBits.Two:
				serialControlByte += 0x02;
				break;
			}

			switch (tp) {
				case Parity.Even:
				serialControlByte += 0x20;
				break;
				case Parity.Mark:
				serialControlByte += 0x30;
				break;
				case Parity.None:
				serialControlByte += 0x00;
				break;
				case Parity.Odd:
				serialControlByte += 0x10;
				break;
				case Parity.Space:
				serialControlByte += 0x40;
				break;
			}

			// Data bits above 127 push the result past short.MaxValue. The cast wraps it to a
			// negative short, but the 16-bit pattern sent is unchanged.
			serialControlByte = (short)(serialControlByte + bits * 0x100);

			return (ReturnCodes)NativeMethods.SI_SetLineControl(Handle, serialControlByte);
		}

		public static ReturnCodes SetFlowControl(IntPtr Handle,
													IOPinCharacteristics CTS,
													IOPinCharacteristics RTS,
													IOPinCharacteristics DTR,
													IOPinCharacteristics DSR,
													IOPinCharacteristics DCD,
													bool XonXoff) {

			// Each enum is narrowed to a byte. The MarshalAs on the native declaration passes
			// XonXoff as a 4-byte Win32 BOOL.
			return (ReturnCodes)NativeMethods.SI_SetFlowControl(Handle, (byte)CTS, (byte)RTS, (byte)DTR, (byte)DSR, (byte)DCD, XonXoff);
		}

		/// <summary>
		/// status is replaced even if the native call fails, in which case it holds whatever value
		/// the call left, starting from 0.
		/// </summary>
		public static ReturnCodes GetModemStatus(IntPtr Handle, ref ModemStatus status) {
			byte value = 0x00;
			int returnValue = NativeMethods.SI_GetModemStatus(Handle, ref value);
			status = (ModemStatus)value;
			return (ReturnCodes)returnValue;
		}

		/// <summary>
		/// Any byte outside 1 to 3 is still stored in chipVersion as an unnamed Versions value. The
		/// return code shows whether the call succeeded.
		/// </summary>
		public static ReturnCodes GetPartNumber(IntPtr Handle, ref Versions chipVersion) {
			byte value = 0x00;
			int retValue = NativeMethods.SI_GetPartNumber(Handle, ref value);
			chipVersion = (Versions)value;
			return (ReturnCodes)retValue;
		}

		public static ReturnCodes ReadLatch(IntPtr Handle, ref byte LatchValue) {
			return (ReturnCodes)NativeMethods.SI_ReadLatch(Handle, ref LatchValue);
		}

		/// <summary>
		/// Passes mask and LatchValue through unchanged. GPIOPinValues members can be OR-ed to
		/// build either byte.
		/// </summary>
		public static ReturnCodes WriteLatch(IntPtr Handle, byte mask, byte LatchValue) {
			return (ReturnCodes)NativeMethods.SI_WriteLatch(Handle, mask, LatchValue);
		}
	}
}
