using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CommsSupport.Properties;
using TORLANOR.ThermaDataLogger.Support;
using System.Drawing;

namespace TORLANOR.ThermaDataLogger
{
	/////<summary>
	/////  Surveyor Communications Support
	/////</summary>
	[DebuggerDisplay("{" + nameof(PortName) + "} {" + nameof(IsOpen) + "} at {" + nameof(BaudRate) + "},{" + nameof(DataBits) + "},{" + nameof(Parity) + "},{" + nameof(StopBits) + "}")]
	public class MKIICommsSupport : CustomPort
	{
		#region Private class fields
		// This is a reference class. It holds the actual buffers for displays, but has no methods of its own.
		public StringBuilder ASCIIReceiveLogsSB;
		public List<Point> CombinedLogHighlight;
		public StringBuilder CombinedLogSB;
		private byte crcLength;
		public StringBuilder InterpretedLogsSB;
		public bool isHandlingComms;
		public StringBuilder ReceiveLogSB;
		private bool scex_done;
		private byte[] scex_store;
		private byte[] scex_second;
		public StringBuilder SendLog;
		public object GData;
		#endregion
		#region Constructors
		/////<summary>
		/////   This constructor utilises the default values.
		/////</summary>
		/////<exception cref="System.IO.IOException">Arises when setting port names that do not exist.</exception>
		/////<exception cref="System.UnauthorizedAccessException">Arises when the software does not have access permissions,
		/////		or it is already open.</exception>
		/////<exception cref="System.InvalidOperationException">Arises when the port is already open.</exception>
		/////<exception cref="System.ArgumentOutOfRangeException">Arises setting <see cref="SerialPort.ReadTimeout"/> to
		/////too low a value.</exception>
		public MKIICommsSupport() : this(Resources.COM1) { portMode = PortMode.Unknown; }
		/////<summary>
		/////  This constructor utilises the default values, but changes the port name.
		/////</summary>
		/////<exception cref="System.IO.IOException">Arises when setting port names that do not exist.</exception>
		/////<exception cref="System.UnauthorizedAccessException">Arises when the software does not have access permissions,
		/////		or it is already open.</exception>
		/////<exception cref="System.InvalidOperationException">Arises when the port is already open.</exception>
		/////<exception cref="System.ArgumentOutOfRangeException">Arises setting <see cref="SerialPort.ReadTimeout"/> to
		/////too low a value.</exception>
		public MKIICommsSupport(string portName) : this(portName, 19200) { }
		/////<summary>
		/////  This constructor utilises the default values, but changes the port name and port speed.
		/////</summary>
		/////<exception cref="System.IO.IOException">Arises when setting port names that do not exist.</exception>
		/////<exception cref="System.UnauthorizedAccessException">Arises when the software does not have access permissions,
		/////		or it is already open.</exception>
		/////<exception cref="System.InvalidOperationException">Arises when the port is already open.</exception>
		/////<exception cref="System.ArgumentOutOfRangeException">Arises setting <see cref="SerialPort.ReadTimeout"/> to
		/////too low a value.</exception>
		public MKIICommsSupport(string portName, int baudRate) : this(portName, baudRate, Parity.None) { }
		public MKIICommsSupport(string portName, int baudRate, Parity parity) : this(portName, baudRate, parity, 8) { }
		public MKIICommsSupport(string portName, int baudRate, Parity parity, int dataBits) : this(portName, baudRate, parity, dataBits, StopBits.One) { }
		public MKIICommsSupport(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits) : base(portName, baudRate, parity, dataBits, stopBits)
		{
			// We've received a byte (or more), so it's time to look at reading it.
			DataReceived += thePort_DataReceived;
			// Clear buffer references.
			ReceiveLogSB = null;
			CombinedLogSB = null;
			ASCIIReceiveLogsSB = null;
			InterpretedLogsSB = null;
			SendLog = null;
			CombinedLogHighlight = null;
			crcLength = 1;
		}
		#endregion
		#region Events & Delegates
		/////<summary>
		/////  EventHandler responsible for allowing main thread to update the progress bar: tells main app.
		/////</summary>
		public event EventHandler<GProgressEventArgs> GProgress;

		/////<summary>
		/////  EventHandler responsible for handling <see cref="TORLANOR.ThermaDataLogger.MKIICommsSupport.Retried"/> events.
		/////</summary>
		public event EventHandler Retried;

		/////<summary>
		/////  EventHandler responsible for handling <see cref="TORLANOR.ThermaDataLogger.MKIICommsSupport.UpdateDisplay"/> events.
		/////</summary>
		public event EventHandler UpdateDisplay;

		/////<summary>
		/////  EventHandler responsible for handling <see cref="TORLANOR.ThermaDataLogger.MKIICommsSupport.TimedOut"/> events.
		/////</summary>
		public event EventHandler TimedOut;

		/////<summary>
		/////  EventHandler responsible for handling <see cref="TORLANOR.ThermaDataLogger.MKIICommsSupport.GotPayload"/> events.
		/////</summary>
		public event EventHandler<RecvItemEventArgs> GotPayload;
		#endregion
		#region Command transmit/receive methods

		////<summary>
		/////   This class provides an API for developers to send a command to the attached Surveyor via the
		/////      RS-232 port.
		/////</summary>
		/////<param name="command">The ASCII command to be sent.</param>
		/////<param name="payload">The array of bytes to transmit.</param>
		/////<param name="bytesToReceive">The number of bytes to expect in the command response.</param>	
		/////<returns>Array of bytes received (if any).</returns>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="CRCErrorException">Arises when Command Response data has a checksum error.</exception>
		//<exception cref="NACKException">Arises when data packet is not correctly responded to.</exception>
		////<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive)
		{
			return SendCommandEx(command, payload, bytesToReceive, 3);
		}

		////<summary>
		/////   This class provides an API for developers to send a command to the attached Surveyor via the
		/////      RS-232 port.
		/////</summary>
		/////<param name="command">The ASCII command to be sent.</param>
		/////<param name="payload">The array of bytes to transmit.</param>
		/////<param name="bytesToReceive">The number of bytes to expect in the command response.</param>	
		/////<param name="retry">The numbers of times to retry the command. NB: minimum of 1 retry is performed.</param>
		/////<returns>Array of bytes received (if any).</returns>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="CRCErrorException">Arises when Command Response data has a checksum error.</exception>
		//<exception cref="NACKException">Arises when data packet is not correctly responded to.</exception>
		////<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive, int retry) 
		{
			// The buffer is replaced by the download's own four-byte block only for "G" commands
			// under protocol version three; otherwise these zeros come back.
			byte[] secondPayload = new byte[4];
			return SendCommandEx(command, payload, bytesToReceive, retry, ref secondPayload);
		}

		public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive, int retry, ref byte[] secondPayload)
		{
			// Handlers already attached mean another synchronous call is in flight, since both
			// events are shared and this call hooks its own handlers onto them.
			if (TimedOut != null)
			{
				Debugger.Break();
			}
			if (GotPayload != null)
			{
				Debugger.Break();
			}
			// Cleared before the worker starts so a flag left over from an earlier call cannot end
			// the wait at once.
			scex_done = false;
			try
			{
				TimedOut += MKIICommsSupport_TimedOut;
				GotPayload += MKIICommsSupport_GotPayload;
				SendCommand(command, payload, bytesToReceive, retry);
				// Blocks until the worker raises GotPayload or TimedOut. If retries run out
				// without either event being raised, this loop never exits.
				while (!scex_done)
				{
					Thread.Sleep(10);
				}
			}
			finally
			{
				// Unhooked in finally so a later call does not also fill this call's result
				// fields.
				TimedOut -= MKIICommsSupport_TimedOut;
				GotPayload -= MKIICommsSupport_GotPayload;
			}
			// Only download commands carry a second payload; for others the caller's buffer is
			// left as it was.
			if (command.ToUpper().StartsWith("G"))
			{
				secondPayload = scex_second;
			}
			return scex_store;
		}

		private void MKIICommsSupport_TimedOut(object sender, EventArgs e)
		{
			scex_done = true;
			// An empty array, not null, tells the caller that every retry failed.
			scex_store = new byte[0];
		}

		private void MKIICommsSupport_GotPayload(object sender, RecvItemEventArgs e)
		{
			scex_done = true;
			scex_store = e.value;
			scex_second = e.SecondPayload;
		}

		////<summary>
		///// This class provides an API for developers to send a command to the attached Surveyor via the RS-232 port.
		///// The command is asynchronous - the method returns immediately, but returns no data. Instead, a GotPayload
		///// event is triggered as soon as data is received.
		/////</summary>
		/////<param name="command">The ASCII command to be sent.</param>
		/////<param name="payload">The array of bytes to transmit.</param>
		/////<param name="bytesToReceive">The number of bytes to expect in the command response.</param>	
		/////<exception cref="TimeoutException">Arises when communication times out.</exception>
		/////<exception cref="CRCErrorException">Arises when Command Response data has a checksum error.</exception>
		/////<exception cref="NACKException">Arises when data packet is not correctly responded to.</exception>
		/////<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		public bool SendCommand(string command, byte[] payload, int bytesToReceive)
		{
			return SendCommand(command, payload, bytesToReceive, 3);
		}

		////<summary>
		///// This class provides an API for developers to send a command to the attached Surveyor via the RS-232 port.
		///// The command is asynchronous - the method returns immediately, but returns no data. Instead, a GotPayload
		///// event is triggered as soon as data is received.
		/////</summary>
		/////<param name="command">The ASCII command to be sent.</param>
		/////<param name="payload">The array of bytes to transmit.</param>
		/////<param name="bytesToReceive">The number of bytes to expect in the command response.</param>	
		/////<param name="retries">The numbers of times to retry the command. NB: minimum of 1 retry is performed.</param>
		/////<exception cref="TimeoutException">Arises when communication times out.</exception>
		/////<exception cref="CRCErrorException">Arises when Command Response data has a checksum error.</exception>
		/////<exception cref="NACKException">Arises when data packet is not correctly responded to.</exception>
		/////<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		public bool SendCommand(string command, byte[] payload, int bytesToReceive, int retries)
		{
			// Each command runs on its own thread, so true only means the thread started, not that
			// the device answered.
			Thread thread = new Thread(SendCommand2);
			SendCommandHelper helper = new SendCommandHelper
			{
				command = command,
				payload = payload,
				retries = retries, 
				bytesToReceive = bytesToReceive
			};
			thread.Start(helper);
			return true;
		}

		private void SendCommand2(object value)
		{
			ProtocolVersion Ver = ProtocolVersion.VersionOne;
			string command = ((SendCommandHelper)value).command;
			byte[] payload = ((SendCommandHelper)value).payload;
			// Initially expected length is according to the function input. If the device
			// replies with a larger number in the transmission, then the recvBytesLength
			// is adjusted accordingly.
			byte[] recvBytes = new byte[0];
			byte[] secondPayload = new byte[4];
			int recvBytesLength = ((SendCommandHelper)value).bytesToReceive;
			// Serialises commands: a second worker spins here until the first clears the flag in
			// its finally block.
			while (true)
			{
				lock (this)
				{
					if (!isHandlingComms)
					{
						isHandlingComms = true;
						break;
					}
				}
#pragma warning disable IDE4008
				Thread.Sleep(10);
#pragma warning restore IDE4008
			}
			// While set, the DataReceived handler ignores incoming bytes so it cannot take this
			// exchange's reply.
			isHandlingComms = true;
			try
			{
				if (payload == null) throw new ArgumentNullException(nameof(payload));
				if (command == null) throw new ArgumentNullException(nameof(command));
				int retries = ((SendCommandHelper)value).retries;
				bool completed = false;
				while (!completed)
				{
					try
					{
						byte[] bytes = new byte[2];
						// Only the first character of the command is sent, followed by a colon
						// (58).
						bytes[0] = (byte)command[0];
						bytes[1] = 58;
						// Command
						serWrite(bytes, 0, 2);
						WaitForBytes(1);
						// Command ACK/NACK
						var readByte = serRead();
						// A reply of 63 ends the exchange with no retry; TimedOut is raised so a
						// waiting caller is released.
						if (readByte == 63)
						{
							TimedOut?.Invoke(this, new EventArgs());
							return;
						}
						if (readByte == 21)
							throw new NACKException();
						// A reply of 102 is taken as an acknowledgement and selects the two-byte
						// CRC before any payload CRC is built.
						if (readByte == 102)
						{
							// Special case for MKII.
							readByte = 6;
							crcLength = 2;
						}
						else
						{
							crcLength = 1;
						}
						// Must ACK the command
						if (readByte != 6)
						{
							Thread.Sleep(500);
							throw new TimeoutException();
						}
						byte revisionByte;
						// Have command data to send?
						if (payload.Length > 0)
						{
							// Data
							serWrite(payload, 0, payload.Length);
							// Command Data CRC
							byte[] crcBytes = new byte[crcLength];
							// The comparison result is not needed here; the call only fills
							// crcBytes with the checksum to send.
							bool crcResult = verifyCRC(payload, payload.Length, new byte[crcLength], ref crcBytes);
							serWrite(crcBytes, 0, crcLength);
							WaitForBytes(1);
							// Command Data ACK/NACK
							readByte = serRead();
							if (readByte == 21)
								throw new NACKException();
							WaitForBytes(1);
							revisionByte = serRead();
						}
						else // no command data to send
						{
							// Command Respond
							WaitForBytes(2);
							readByte = serRead();
							revisionByte = serRead();
						}
						// MKII surveyor returns an @ character (0x40) in the version byte.

						if (readByte == bytes[0] & revisionByte == 0x3a) // single byte checksum.
						{
							crcLength = 1;
							Ver = ProtocolVersion.VersionOne;
						}
						else if (readByte == bytes[0] & revisionByte == 0x25) // CRC16, single byte payload.
						{
							crcLength = 2;
							Ver = ProtocolVersion.VersionTwo;
						}
						else if (readByte == bytes[0] & revisionByte == 0x40) // CRC16, many byte payload.
						{
							Ver = ProtocolVersion.VersionThree;
							crcLength = 2;
						}
						else
						{
							// An unknown version byte is rejected with NAK (21) and then retried
							// like a timeout.
							byte[] reject = new byte[1];
							reject[0] = 21;
							serWrite(reject, 0, 1);
							throw new TimeoutException();
						}
						// Short pause before the ACK that lets the device go on to send its data.
						Thread.Sleep(100);
						byte[] reply = new byte[1];
						reply[0] = 6;
						serWrite(reply, 0, 1);
						if (command.StartsWith(Resources.G))
						{
							// Data length
							WaitForBytes(2);
							byte[] dataLength = new byte[2];
							serRead(dataLength, 0, 2);
							// The length arrives big-endian and counts 16-bit words, so it is
							// doubled to give bytes. Example: 0x01 0xF4 gives 500 words, which is
							// 1000 bytes.
							recvBytesLength = 2 * (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(dataLength, 0));
							if (Ver == ProtocolVersion.VersionThree)
							{
								// Read without WaitForBytes, so these four bytes must already be
								// buffered or the port's read timeout applies.
								serRead(secondPayload, 0, 4);
							}
							if (ReceiveLogSB != null)
							{
								ReceiveLogSB.AppendLine("");
							}
							// Receive data
							var packetSize = crcLength == 2 ? 1000 : 500;
							recvBytes = new byte[recvBytesLength];
							int recvIndex = 0;
							// Two spare bytes hold the trailing CRC, the most that crcLength
							// allows.
							byte[] packet = new byte[packetSize + 2];
							int remaining = recvBytesLength;
							int packetLength = 0;
							GProgressEventArgs e = new GProgressEventArgs();
							if (GProgress != null)
							{
								e.maximum = remaining;
								e.position = 0;
								e.appData = GData;
								GProgress(this, e);
							}
							while (remaining > 0)
							{
								// Update the progress bar (allow for a percentile to be displayed beside the progress).
								if (GProgress != null)
								{
									e.maximum = recvBytesLength;
									e.position = recvBytesLength - remaining;
									GProgress(this, e);
								}
								// The last packet carries only what remains.
								packetLength = (remaining > packetSize ? packetSize : remaining);
								WaitForBytes(packetLength + crcLength);
								// Logging is deferred so the whole packet, checksum included, is
								// written to the logs in one pass.
								serRead(packet, 0, packetLength + crcLength, true);
								byte[] recvCRC = new byte[crcLength];
								Array.Copy(packet, packetLength, recvCRC, 0, crcLength); // Pick out received CRC
								byte[] calcCRC = new byte[crcLength];
								// A bad packet is NAKed and is not counted, so the device is
								// expected to resend it and the same length is read again.
								if (verifyCRC(packet, packetLength, recvCRC, ref calcCRC)) // CRC Matches
								{
									Array.Copy(packet, 0, recvBytes, recvIndex, packetLength);
									recvIndex += packetLength;
									remaining -= packetLength;
									byte[] ack = new byte[1];
									ack[0] = 6;
									serWrite(ack, 0, 1);
									SendCommand2Helper_TransferToBuffers(packetLength, packet);
									if (ReceiveLogSB != null)
									{
										ReceiveLogSB.AppendLine(Resources.OK);
									}
								}
								else // CRC does not match
								{
									if (ReceiveLogSB != null)
									{
										ReceiveLogSB.Append(Resources.Failed);
										for (int i = 0; i < crcLength; i++)
											ReceiveLogSB.Append(calcCRC[i].ToString(Resources.X2));
										ReceiveLogSB.AppendLine(Resources.SendCommand2);
									}
									byte[] nack = new byte[1];
									nack[0] = 21;
									serWrite(nack, 0, 1);
									SendCommand2Helper_TransferToBuffers(packetLength, packet);
								}
							}
							if (GProgress != null)
							{
								e.maximum = recvBytesLength;
								e.position = recvBytesLength - remaining;
								GProgress(this, e);
							}
						}
						else if (recvBytesLength > 0)
						{
							// Receive bytes
							recvBytes = new byte[recvBytesLength];
							WaitForBytes(recvBytesLength);
							serRead(recvBytes, 0, recvBytesLength);
							// Receive CRC
							WaitForBytes(crcLength);
							byte[] recvCRC = new byte[crcLength];
							serRead(recvCRC, 0, crcLength);
							// Verify CRC
							byte[] calcCRC = new byte[crcLength];
							if (!verifyCRC(recvBytes, recvBytesLength, recvCRC, ref calcCRC))
								throw new CRCErrorException(calcCRC);
						}
						// A non-download command with a zero expected length still raises
						// GotPayload, with an empty array.
						RecvItemEventArgs e2 = new RecvItemEventArgs
						{
							value = recvBytes, command = bytes[0], SecondPayload = secondPayload
						};
						GotPayload?.Invoke(this, e2);
						completed = true;
					}
					catch (TimeoutException)
					{
						NativeMethods.OutputDebugString(Resources.Timeout);
						// Flush the buffers (in cases of partial receipt by the Surveyor...)
						try
						{
							// Failures from the discard calls are ignored so that cleanup cannot
							// hide the retry.
							DiscardInBuffer();
							DiscardOutBuffer();
						}
						catch (Exception) { }

						if (ReceiveLogSB != null)
						{
							ReceiveLogSB.AppendLine(Resources.MKIICommsSupportSendCommand2);
						}
						if (ASCIIReceiveLogsSB != null)
						{
							ASCIIReceiveLogsSB.AppendLine(Resources.MKIICommsSupportSendCommand2);
						}
						if (InterpretedLogsSB != null)
						{
							InterpretedLogsSB.AppendLine(Resources.MKIICommsSupportSendCommand2);
						}
						if (CombinedLogSB != null)
						{
							CombinedLogSB.AppendLine(Resources.MKIICommsSupportSendCommand2);
						}

						UpdateDisplay?.Invoke(this, new EventArgs());

						Thread.Sleep(1000);
						// Every failure type uses up one retry, so the count given is the total
						// number of attempts. Example: 3 allows three tries.
						retries--;
						Retried?.Invoke(this, new EventArgs());

						if (retries < 1)
							completed = true;//interpret as fail
					}
					catch (NACKException)
					{
						NativeMethods.OutputDebugString(Resources.Exception);
						// Drains bytes already waiting before the buffers are discarded, so late
						// bytes from the failed exchange are not read as the next reply.
						while (BytesToRead > 0)
							ReadByte();
						// Flush the buffers (in cases of partial receipt by the Surveyor...)
						try
						{
							DiscardInBuffer();
							DiscardOutBuffer();
						}
						catch (InvalidOperationException) { }

						if (ReceiveLogSB != null)
						{
							ReceiveLogSB.AppendLine(Resources.NAKd);
						}
						if (ASCIIReceiveLogsSB != null)
						{
							ASCIIReceiveLogsSB.AppendLine(Resources.NAKd);
						}
						if (InterpretedLogsSB != null)
						{
							InterpretedLogsSB.AppendLine(Resources.NAKd);
						}
						if (CombinedLogSB != null)
						{
							CombinedLogSB.AppendLine(Resources.NAKd);
						}

						UpdateDisplay?.Invoke(this, new EventArgs());

						Thread.Sleep(1000);
						retries--;
						Retried?.Invoke(this, new EventArgs());

						if (retries < 1)
							completed = true;//interpret as fail
					}
					catch (CRCErrorException cee)
					{
						NativeMethods.OutputDebugString(Resources.CRCException);
						while (BytesToRead > 0)
							ReadByte();
						// Flush the buffers (in cases of partial receipt by the Surveyor...)
						try
						{
							DiscardInBuffer();
							DiscardOutBuffer();
						}
						catch (InvalidOperationException) { }

						if (ReceiveLogSB != null)
						{
							ReceiveLogSB.Append(Resources.Error);
							ReceiveLogSB.Append(cee.ToString());
							ReceiveLogSB.AppendLine(Resources.TORLANOR_ThermaDataLoggerMKIICommsSupportSendCommand2);
						}
						if (ASCIIReceiveLogsSB != null)
						{
							ASCIIReceiveLogsSB.AppendLine(Resources.CRCError);
						}
						if (InterpretedLogsSB != null)
						{
							InterpretedLogsSB.AppendLine(Resources.CRCError);
						}
						if (CombinedLogSB != null)
						{
							CombinedLogSB.Append(Resources.Error);
							CombinedLogSB.Append(cee.ToString());
							CombinedLogSB.AppendLine(Resources.TORLANOR_ThermaDataLoggerMKIICommsSupportSendCommand2);
						}

						UpdateDisplay?.Invoke(this, new EventArgs());

						Thread.Sleep(1000);
						retries--;
						Retried?.Invoke(this, new EventArgs());

						if (retries < 1)
							completed = true;//interpret as fail
					}
					catch (InvalidOperationException)
					{
						NativeMethods.OutputDebugString(Resources.InvalOp);
						// Flush the buffers (in cases of partial receipt by the Surveyor...)
						try
						{
							while (BytesToRead > 0)
								ReadByte();
							DiscardInBuffer();
							DiscardOutBuffer();
						}
						catch (InvalidOperationException) { }
						Thread.Sleep(1000);

						if (ReceiveLogSB != null)
						{
							ReceiveLogSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
						}
						if (ASCIIReceiveLogsSB != null)
						{
							ASCIIReceiveLogsSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
						}
						if (InterpretedLogsSB != null)
						{
							InterpretedLogsSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
						}
						if (CombinedLogSB != null)
						{
							CombinedLogSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
						}

						UpdateDisplay?.Invoke(this, new EventArgs());

						retries--;
						Retried?.Invoke(this, new EventArgs());

						if (retries < 1)
							completed = true;//interpret as fail
					}
				}
				// The event fires only when retries ran out, so a successful exchange never
				// reports a timeout.
				if (retries < 1)
				{
					TimedOut?.Invoke(this, new EventArgs());
				}
			}
			finally
			{
				// Released on every exit path, including the early return on 63 and argument
				// exceptions, so the next worker can proceed.
				isHandlingComms = false;
			}
		}

		private void SendCommand2Helper_TransferToBuffers(int packetLength, byte[] iBuff)
		{
			if (ReceiveLogSB != null)
			{
				ReceiveLogSB.Append(Resources.Packet);
			}
			// for each parameter in the packet
			for (int i = 0; i < packetLength + crcLength; i++)
			{
				if (ReceiveLogSB != null)
				{
					ReceiveLogSB.Append(iBuff[i].ToString(Resources.X2));
					ReceiveLogSB.Append(iBuff[i].ToString(Resources.SerRead));
				}
				if (CombinedLogSB != null)
				{
					// The text is wrapped in RTF colour markup for the combined display.
					CombinedLogSB.Append("{\\cf1 " + iBuff[i].ToString(Resources.X2) + "} ");
				}
				if (ASCIIReceiveLogsSB != null)
				{
					if (iBuff[i] < 32)
					{
						ASCIIReceiveLogsSB.Append(Resources.SerRead);
					}
					else
					{
						ASCIIReceiveLogsSB.Append((char)iBuff[i]);
					}
				}
			}
		}

		/////<summary>
		/////   This method provides the time delay acknowledgement of the instrument, when communicating via
		/////      the RS-232 port.
		/////</summary>
		/////<param name="bytesToWaitFor">The number of bytes expected to receive.</param>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private void WaitForBytes(int bytesToWaitFor)
		{
			WaitForBytes(bytesToWaitFor, 2);
		}

		/////<summary>
		/////   This method provides the time delay acknowledgement of the instrument, when communicating via
		/////      the RS-232 port.
		/////</summary>
		/////<param name="bytesToWaitFor">The number of bytes expected to receive.</param>
		/////<param name="delayInSeconds">How many seconds within which the data must be received.</param>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private void WaitForBytes(int bytesToWaitFor, int delayInSeconds)
		{
			// The limit adds half a second to the given time. Example: the default of 2 seconds
			// gives 2.5 seconds.
			DateTime waitUntil = DateTime.Now + new TimeSpan(0, 0, 0, delayInSeconds, 500);
			while (BytesToRead < bytesToWaitFor)
			{
				Thread.Sleep(5);
				if (DateTime.Now > waitUntil)
				{
					// Whatever partial data has arrived is logged before the timeout, so the
					// display shows what the device did send.
					byte[] rBuffer = new byte[BytesToRead];
					serRead(rBuffer, 0, rBuffer.Length, true);
					for (int i = 0; i < rBuffer.Length; i++)
					{
						var readByte = rBuffer[i];
						if (ReceiveLogSB != null)
						{
							ReceiveLogSB.Append(readByte.ToString(Resources.X2));
							ReceiveLogSB.Append(Resources.SerRead);
						}
						if (CombinedLogSB != null)
						{
							CombinedLogSB.Append("{\\cf1 " + readByte.ToString(Resources.X2) + "} ");
						}
						if (ASCIIReceiveLogsSB != null)
						{
							if (readByte < 32)
							{
								ASCIIReceiveLogsSB.Append(Resources.SerRead);
							}
							else
							{
								ASCIIReceiveLogsSB.Append((char)readByte);
							}
						}
					}
					UpdateDisplay?.Invoke(this, new EventArgs());
					while (BytesToRead > 0)
						serRead();
					throw new TimeoutException();
				}
			}
		}

		////<summary>
		///// Provides the ability to read sequential bytes, by copying the serial data into
		///// the array, buffering them ready for display on the IHM of the application.
		/////</summary>
		/////<param name="arr">A reference to the array used to store the read items.</param>
		/////<param name="offset">The place to start storing data within the array.</param>
		/////<param name="count">How many bytes are to be transferred.</param>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private void serRead(byte[] arr, int offset, int count)
		{
			serRead(arr, offset, count, false);
		}

		////<summary>
		///// Provides the ability to read sequential bytes, by copying the serial data into
		///// the array, optionally buffering them ready for display on the IHM of the application.
		/////</summary>
		/////<param name="arr">A reference to the array used to store the read items.</param>
		/////<param name="offset">The place to start storing data within the array.</param>
		/////<param name="count">How many bytes are to be transferred.</param>
		/////<param name="deferWriting">If writing to buffers is to be delayed, set this as <b>true</b>.</param>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private void serRead(byte[] arr, int offset, int count, bool deferWriting)
		{
			for (int i = offset; count > 0; count--)
			{
				arr[i] = serRead(deferWriting);
				i++;
			}
		}

		//<summary>
		//  Read from the serial port.
		//</summary>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private byte serRead()
		{
			return serRead(false);
		}

		////<summary>
		///// Provides the ability to read a byte, and optionally buffers them ready for display on the IHM of the application.
		/////</summary>
		/////<param name="deferWriting">If writing to buffers is to be delayed, set this as <b>true</b>.</param>
		/////<returns>The received byte.</returns>
		//<exception cref="TimeoutException">Arises when communication times out.</exception>
		//<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private byte serRead(bool deferWriting)
		{
			int recv = 0;
			// This MUST be locked out
			lock (this)
			{
				recv = ReadByte();
			}
			if (!deferWriting)
			{
				if (ReceiveLogSB != null)
				{
					ReceiveLogSB.Append(recv.ToString(Resources.X2));
					ReceiveLogSB.Append(Resources.SerRead);
				}
				if (CombinedLogSB != null)
				{
					CombinedLogSB.Append("{\\cf1 " + recv.ToString(Resources.X2) + "}");
					CombinedLogSB.Append(Resources.SerRead);
				}
				if (ASCIIReceiveLogsSB != null)
				{
					if (recv < 32)
					{
						ASCIIReceiveLogsSB.Append(Resources.SerRead);
					}
					else
					{
						ASCIIReceiveLogsSB.Append((char)recv);
					}
				}
				if (UpdateDisplay != null)
				{
					EventArgs e = new EventArgs();
					UpdateDisplay(this, e);
				}
			}
			// Yields the time slice so the UI thread can handle the display update.
			Thread.Sleep(0);
			return (byte)recv;
		}

		private int CalcFudge(StringBuilder CombinedLogSB)
		{
			if (CombinedLogSB != null)
			{
				int i = 0;
				int len = 0;
				string str = CombinedLogSB.ToString();
				// Counts the line breaks in the combined log. The step of 2 assumes a
				// two-character newline.
				while ((len = str.IndexOf(Environment.NewLine, len)) != -1)
				{
					len += 2;
					i++;
				}
				return i;
			}
			return 0;
		}

		////<summary>
		///// Provides the ability to write sequential bytes, by copying the array serially to the port.
		/////</summary>
		/////<param name="array">A reference to the array sourced for the transmit items.</param>
		/////<param name="offset">The place to start storing data within the array.</param>
		/////<param name="length">How many bytes are to be transferred.</param>
		////<exception cref="TimeoutException">Arises when communication times out.</exception>
		////<exception cref="Exception">Arises when unknown Exception is thrown which drops out of this method.</exception>
		private void serWrite(byte[] array, int offset, int length)
		{
			for (int i = offset; i < (offset + length); i++)
			{
				if (SendLog != null)
				{
					SendLog.Append(array[i].ToString(Resources.X2));
					SendLog.Append(Resources.SerRead);
					// 0x04 is taken as the end of a command, so the logs start a new line there.
					if (array[i] == 0x04) // a command has completed
					{
						SendLog.AppendLine();
					}
				}
				if (CombinedLogSB != null)
				{
					CombinedLogSB.Append(array[i].ToString(Resources.X2));
					CombinedLogSB.Append(Resources.SerRead);
					if (array[i] == 0x04) // a command has completed
					{
						CombinedLogSB.AppendLine();
					}
				}
			}
			lock (this)
			{
				// The flag is forced on during the write and then restored, so DataReceived cannot
				// take the reply while the command is going out.
				bool tempIsHandlingComms = isHandlingComms;
				isHandlingComms = true;
				DiscardInBuffer();	// Must empty the input buffer.
				DateTime cycleWait = DateTime.Now;
				// Waits about 2 ms per byte sent. Example: a 10-byte write holds the lines for at
				// least 20 ms.
				cycleWait = cycleWait.AddMilliseconds((length * 2));	// must not send last byte til after
																			// RS485RE is turned OFF.
				RtsEnable = true;
				DtrEnable = true;
				Write(array, offset, length);
				// It is possible that the response will be received before the remainder of the command is sent!!
				// Therefore after sending the command we must empty the buffers.
				DiscardInBuffer();
				while (DateTime.Now < cycleWait)
				{
					Thread.Sleep(0); // allow time for serial write time, less operation ~2ms
				}
				RtsEnable = true;
				DtrEnable = true;
				isHandlingComms = tempIsHandlingComms;
			}
			if (UpdateDisplay != null)
			{
				EventArgs e = new EventArgs();
				UpdateDisplay(this, e);
			}
			Thread.Sleep(0); //Let the thread do some work.
		}

		////<summary>
		///// Handles data being received on the RS-232 port.
		/////</summary>
		private void thePort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// During a command the worker thread owns the port, so this handler must not take its
			// bytes.
			if (isHandlingComms)
			{
				return;
			}
			while (BytesToRead > 0)
			{
				try
				{
					// Outside a command, stray bytes are read only so they show up in the logs.
					serRead();
				}
				catch (TimeoutException)
				{
				}
				catch (System.IO.IOException)
				{
				}
			}
		}

		////<summary>
		///// Provides the ability to check the CRC byte sent at the end of every command issues to the instrument.
		/////</summary>
		/////<param name="payload">The byte array to be checked</param>
		/////<param name="payloadlength">The length of the byte array to be checked.</param>
		/////<param name="rcrc">The received CRC byte(s) to compare against.</param>
		/////<param name="value">A reference to the byte(s) receiving the calculated CRC.</param>
		private bool verifyCRC(byte[] payload, int payloadlength, byte[] rcrc, ref byte[] value)
		{
			if (crcLength == 1)
			{
				// With a one-byte checksum an empty payload always passes, and value is left
				// unchanged.
				if (payloadlength == 0)
				{
					return true;
				}
				// Single-byte checksum: the XOR of every byte, starting from 0xBC. Example: a
				// payload of 0x01 gives 0xBD.
				byte CRC_Seed = 0xbc;
				for (int i = 0; i < payloadlength; i++)
				{
					CRC_Seed ^= payload[i];
				}
				if (value != null)
					value[0] = CRC_Seed;
				return CRC_Seed == rcrc[0];
			}
			else if (crcLength == 2)
			{
#pragma warning disable IDE1006 // Naming Styles
				Crc16 CRC_Seed = new Crc16();
#pragma warning restore IDE1006 // Naming Styles
				byte[] b = CRC_Seed.ComputeChecksumBytes(payload, payloadlength);
				// value must hold at least two bytes, or this copy throws.
				Array.Copy(b, 0, value, 0, 2);
				// Compared in the order the bytes come off the wire, low byte first.
				return (b[0] == rcrc[0] && ((b[1]) == rcrc[1]));
			}
			return false;
		}
		#endregion
		#region Stack class

#pragma warning disable IDE1006 // Naming Styles
		/////<summary>
		/////  This class is used to hide the native methods from the calling sources.
		/////</summary>
		private class NativeMethods
#pragma warning restore IDE1006 // Naming Styles
		{
			/////<summary>
			/////  Used to wrap the native "OutputDebugString" method.
			/////</summary>
			[DllImport("kernel32.dll", EntryPoint = nameof(OutputDebugString))]
			public static extern void OutputDebugString(string lpOutputString);
			/////<summary>
			/////  Provides a private constructor to ensure no instantiation using new.
			/////</summary>
			private NativeMethods() { }
		}

		private enum ProtocolVersion
		{
			VersionOne = 1, VersionTwo, VersionThree
		}
		#endregion
	}
}
