/*
 * Drives a command-and-reply exchange with a device over the serial port this class extends, with
 * retries, check bytes and optional byte logs. SendCommand hands each request to a new thread
 * running SendCommand2. That thread waits for the isHandlingComms flag, writes the command letter
 * and ':', checks the reply byte, sends any payload with its check bytes, and reads the echo that
 * picks the protocol version and check width. It then reads the response, in acknowledged blocks
 * for commands matching Resources.G, and raises GotPayload, or TimedOut on a '?' reply or once
 * retries are spent. SendCommandEx turns this into a blocking call by hooking those two events and
 * polling until one fires. All reads and writes go through serRead and serWrite, which append to
 * whichever log builders are non-null, while WaitForBytes turns a slow reply into a
 * TimeoutException that the retry loop catches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using TORLANOR.ThermaDataLogger.MK1_MK2.Properties;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using TORLANOR.ThermaDataLogger.Support;
using System.Threading;

namespace TORLANOR.ThermaDataLogger
{

    /// <summary>
    /// Shown in the debugger as port name, open state and line settings. Every public constructor
    /// ends at the five-argument one, which hooks DataReceived and starts with all logs null and a
    /// one-byte check.
    /// </summary>
    [DebuggerDisplay("{PortName} {IsOpen} at {BaudRate},{DataBits},{Parity},{StopBits}")]
    public class MKIICommsSupport : CustomPort
    {
        /// <summary>
        /// Raised from the worker thread during a block transfer: once with position 0, once before
        /// each block, and once after the last. The same args object is reused each time, with
        /// appData set from GData.
        /// </summary>
        public event EventHandler<GProgressEventArgs> GProgress;

        /// <summary>
        /// Holds the kernel32 import used to write retry and error notes to the debugger output.
        /// </summary>
        private class NativeMethods
        {
            private NativeMethods()
            {
            }

            [DllImport("kernel32.dll", EntryPoint = "OutputDebugString")]
            public static extern void OutputDebugString(string lpOutputString);
        }

        /// <summary>
        /// Each log builder is written only when non-null, so leaving one null turns that log off.
        /// Received bytes go here as characters, with bytes below 32 replaced by Resources.SerRead.
        /// </summary>
        public StringBuilder ASCIIReceiveLogsSB;

        public List<Point> CombinedLogHighlight;

        /// <summary>
        /// Gets both sent and received bytes in order. Received bytes are wrapped in {\cf1 ...}
        /// groups and sent bytes are not, and a line break follows each sent byte 4.
        /// </summary>
        public StringBuilder CombinedLogSB;
        /// <summary>
        /// Number of check bytes per frame, 1 or 2. It is set from the command reply and again from
        /// the echo, and both verifyCRC and the block reader read it, so it must be set before
        /// either runs.
        /// </summary>
        private byte crcLength;
        public StringBuilder InterpretedLogsSB;
        /// <summary>
        /// True while a worker thread owns the port. SendCommand2 claims it under lock(this) and
        /// clears it in its finally, and thePort_DataReceived reads nothing while it is set.
        /// </summary>
        public volatile bool isHandlingComms = false;
        /// <summary>
        /// Hex form of each received byte, plus block results and the error notes written by the
        /// retry handlers.
        /// </summary>
        public StringBuilder ReceiveLogSB;

        /// <summary>
        /// Chosen from the second echo byte after the command is accepted. Only VersionThree
        /// changes the reply layout, by adding four bytes after the length.
        /// </summary>
        private enum ProtocolVersion
        {
            VersionOne = 1,
            VersionTwo,
            VersionThree
        }

        /// <summary>
        /// Set by whichever of the two handlers fires first, and SendCommandEx polls it every 10
        /// ms. scex_store and scex_second carry that handler's result back to the caller.
        /// </summary>
        private volatile bool scex_done;
        private byte[] scex_store;
        private byte[] scex_second;
        /// <summary>
        /// Hex form of every byte written, with a line break after each byte 4.
        /// </summary>
        public StringBuilder SendLog;

        public event EventHandler Retried;
        public event EventHandler UpdateDisplay;

        public event EventHandler TimedOut;
        public event EventHandler<RecvItemEventArgs> GotPayload;

        /// <summary>
        /// Uses the port named by Resources.COM1 with the chained defaults, then sets portMode to
        /// PortMode.Unknown after the chained constructor body has run.
        /// </summary>
        public MKIICommsSupport() : this(Resources.COM1)
        {
            portMode = PortMode.Unknown;
        }

        public MKIICommsSupport(string portName) : this(portName, 19200)
        {
        }

        public MKIICommsSupport(string portName, int baudRate) : this(portName, baudRate, Parity.None)
        {
        }

        public MKIICommsSupport(string portName, int baudRate, Parity parity) : this(portName, baudRate, parity, 8)
        {
        }

        public MKIICommsSupport(string portName, int baudRate, Parity parity, int dataBits) : this(portName, baudRate, parity, dataBits, StopBits.One)
        {
        }

        public MKIICommsSupport(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
            // Hooked here so that bytes arriving outside an exchange are drained and logged.
            base.DataReceived += thePort_DataReceived;
            ReceiveLogSB = null;
            CombinedLogSB = null;
            ASCIIReceiveLogsSB = null;
            InterpretedLogsSB = null;
            SendLog = null;
            CombinedLogHighlight = null;
            // Before any check is computed, SendCommand2 sets this again from the command reply
            // byte.
            crcLength = 1;
        }

        public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive)
        {
            // Uses 4 retries, one more than the non-blocking SendCommand default.
            return SendCommandEx(command, payload, bytesToReceive, 4);
        }

        public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive, int retry)
        {
            // Scratch target for the second payload, which this overload drops.
            byte[] secondPayload = new byte[4];
            return SendCommandEx(command, payload, bytesToReceive, retry, ref secondPayload);
        }

        /// <summary>
        /// Blocks the caller until the worker thread raises TimedOut or GotPayload. It then returns
        /// the payload bytes, or an empty array after a timeout. The handlers are attached before
        /// SendCommand starts the thread so neither event can fire unseen, and they are detached in
        /// finally. Other subscribers to these events are still called as well.
        /// </summary>
        public byte[] SendCommandEx(string command, byte[] payload, int bytesToReceive, int retry, ref byte[] secondPayload)
        {
            // Reset before starting, because the field is shared across calls on this instance.
            scex_done = false;
            try
            {
                TimedOut += MKIICommsSupport_TimedOut;
                GotPayload += MKIICommsSupport_GotPayload;
                SendCommand(command, payload, bytesToReceive, retry);
                // Polls instead of waiting on a handle. Because the flag is volatile, the worker
                // thread's write is seen here.
                while (!scex_done)
                {
                    Thread.Sleep(10);
                }
            }
            finally
            {
                TimedOut -= MKIICommsSupport_TimedOut;
                GotPayload -= MKIICommsSupport_GotPayload;
            }
            // Only commands whose upper-case form starts with the literal G return the extra four
            // bytes. For other commands the caller's array is left as passed.
            if (command.ToUpper().StartsWith("G"))
            {
                secondPayload = scex_second;
            }
            return scex_store;
        }

        private void MKIICommsSupport_TimedOut(object sender, EventArgs e)
        {
            scex_done = true;
            // An empty array, not null, signals the timeout to SendCommandEx callers.
            scex_store = new byte[0];
        }

        private void MKIICommsSupport_GotPayload(object sender, RecvItemEventArgs e)
        {
            scex_done = true;
            scex_store = e.value;
            scex_second = e.SecondPayload;
        }

        /// <summary>
        /// Opaque value copied into the appData of each GProgress event.
        /// </summary>
        public object GData;

        public bool SendCommand(string command, byte[] payload, int bytesToReceive)
        {
            return SendCommand(command, payload, bytesToReceive, 3);
        }

        /// <summary>
        /// Returns true at once, because the exchange runs on a new thread and its outcome is
        /// reported only through GotPayload, TimedOut and Retried. The command, payload, sizes and
        /// retry count travel to that thread in a SendCommandHelper.
        /// </summary>
        public bool SendCommand(string command, byte[] payload, int bytesToReceive, int retries)
        {
            Thread thread = new Thread(SendCommand2);
            SendCommandHelper helper = new SendCommandHelper();
            helper.command = command;
            helper.payload = payload;
            helper.retries = retries;
            helper.bytesToReceive = bytesToReceive;
            thread.Start(helper);
            return true;
        }

        /// <summary>
        /// Runs one complete exchange on the worker thread: header, reply, optional payload and
        /// check, echo, acknowledgement, then the response. The whole exchange is retried after a
        /// timeout, NAK, check failure or InvalidOperationException until the retry count runs out.
        /// </summary>
        private void SendCommand2(object value)
        {

            ProtocolVersion protocolToUse = ProtocolVersion.VersionOne;
            string command = ((SendCommandHelper)value).command;
            byte[] payload = ((SendCommandHelper)value).payload;
            byte[] result = new byte[0];
            // Stays four zero bytes unless a VersionThree reply fills it.
            byte[] secondByteArray = new byte[4];
            int bytesToReceive = ((SendCommandHelper)value).bytesToReceive;

            // Waits for the port. The test and set happen under lock(this) so two worker threads
            // cannot both claim it, and a thread that loses sleeps 10 ms before trying again.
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
                Thread.Sleep(10);
            }

            // Any exception other than the four caught below, including these argument checks,
            // leaves the worker thread, but the finally still releases the port.
            try
            {
                if (payload == null)
                {
                    throw new ArgumentNullException("payload");
                }
                if (command == null)
                {
                    throw new ArgumentNullException("command");
                }
                // Counts the attempts left. Each handled failure takes one off and the loop stops
                // when the count drops below 1, so a retries value of 3 allows three attempts in
                // all.
                int i = ((SendCommandHelper)value).retries;
                bool flag = false;
                while (!flag)
                {
                    try
                    {
                        byte[] onearray;
                        byte b;
                        byte num2;
                        // The header is the first character of the command cast to a byte,
                        // followed by ':'. Only that character is sent; the rest of the command
                        // string is used only for the G test and the debug output.
                        byte[] bytes = new byte[]
                                 {((Byte) command[0]), ((Byte) ':')};
                        serWrite(bytes, 0, 2);
                        WaitForBytes(1);
                        byte num = serRead();
                        // A '?' reply ends the exchange with no retry and is reported as a timeout.
                        if (num == 63)
                        {
                            if (TimedOut != null)
                            {
                                TimedOut(this, new EventArgs());
                            }
                            return;
                        }
                        // The NAK byte 21 retries the exchange through the NACKException handler.
                        if (num == 21)
                        {
                            throw new NACKException();
                        }
                        // A reply of 102 counts as an accept but selects the two-byte Crc16 check
                        // for the payload. Any other reply selects the one-byte check.
                        if (num == 102)
                        {
                            num = 6;
                            crcLength = 2;
                        }
                        else
                        {
                            crcLength = 1;
                        }
                        // Anything other than the accept byte 6, after the 102 mapping, waits 500
                        // ms and then retries as a timeout.
                        if (num != 6)
                        {
                            Thread.Sleep(500);
                            throw new TimeoutException();
                        }
                        // The payload is followed by its check bytes, sized by crcLength. Here
                        // verifyCRC is called only to fill onearray, and its result against a
                        // zeroed array is ignored. An empty payload sends no check and goes
                        // straight to reading the two echo bytes.
                        if (payload.Length != 0)
                        {
                            serWrite(payload, 0, payload.Length);
                            onearray = new byte[crcLength];
                            verifyCRC(payload, payload.Length, new byte[crcLength], ref onearray);
                            serWrite(onearray, 0, crcLength);
                            WaitForBytes(1);
                            // After a payload, the first echo byte can instead be a NAK, which
                            // retries the exchange.
                            b = serRead();
                            if (b == 21)
                            {
                                throw new NACKException();
                            }
                            WaitForBytes(1);
                            num2 = serRead();
                        }
                        else
                        {
                            WaitForBytes(2);
                            b = serRead();
                            num2 = serRead();
                        }

                        // The device echoes the command byte and then a marker that fixes the
                        // protocol version and check width for the response. A marker of 58, the
                        // same ':' that was sent, means one check byte; 37 and 64 mean two, and 64
                        // also adds four extra bytes to a G response.
                        if ((b == bytes[0]) && (num2 == 58))
                        {
                            crcLength = 1;
                            protocolToUse = ProtocolVersion.VersionOne;
                        }
                        else if ((b == bytes[0]) && (num2 == 37))
                        {
                            crcLength = 2;
                            protocolToUse = ProtocolVersion.VersionTwo;
                        }
                        else if (b == bytes[0] && num2 == 64)
                        {
                            protocolToUse = ProtocolVersion.VersionThree;
                            crcLength = 2;
                        }
                        else
                        {
                            // An unexpected echo is answered with the NAK byte before the exchange
                            // is retried as a timeout.
                            onearray = new byte[1];
                            onearray[0] = 21;
                            serWrite(onearray, 0, 1);
                            throw new TimeoutException();
                        }

                        // After a 100 ms pause, the accept byte 6 confirms the echo and the device
                        // then sends the response.
                        Thread.Sleep(100);
                        onearray = new byte[1];
                        onearray[0] = 6;
                        serWrite(onearray, 0, 1);
                        // Commands matching Resources.G have a variable-length response sent in
                        // acknowledged blocks. Other commands read a fixed bytesToReceive that is
                        // checked once as a whole.
                        if (command.StartsWith(Resources.G))
                        {
                            WaitForBytes(2);
                            byte[] numOfBytesBytes = new byte[2];
                            serRead(numOfBytesBytes, 0, 2);
                            // The length arrives as a big-endian count of 16-bit words, so it is
                            // doubled: bytes 0x01 0x00 give 256 words and 512 bytes to receive.
                            // The bytesToReceive argument is overwritten on this path.
                            bytesToReceive = 2 * ((ushort)System.Net.IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(numOfBytesBytes, 0)));

                            if (protocolToUse == ProtocolVersion.VersionThree)
                            {
                                // VersionThree adds four bytes between the length and the data,
                                // and they reach the caller as SecondPayload.
                                serRead(secondByteArray, 0, 4);
                            }

                            if (ReceiveLogSB != null)
                            {
                                ReceiveLogSB.AppendLine();
                            }
                            result = new byte[bytesToReceive];
                            int num7 = 0;
                            // Blocks hold 1000 bytes with a two-byte check and 500 with a one-byte
                            // check, and the buffer keeps room for two check bytes either way. For
                            // 1200 bytes with a two-byte check, the blocks are 1000 and then 200.
                            int size = (crcLength == 2) ? 1000 : 500;
                            byte[] singleBuffer = new byte[size + 2];
                            int rem = bytesToReceive;
                            int left = 0;
                            GProgressEventArgs e = new GProgressEventArgs();
                            if (GProgress != null)
                            {
                                e.maximum = rem;
                                e.position = 0;
                                e.appData = GData;
                                GProgress(this, e);
                            }
                            while (rem > 0)
                            {
                                if (GProgress != null)
                                {
                                    e.maximum = bytesToReceive;
                                    e.position = bytesToReceive - rem;
                                    GProgress(this, e);
                                }
                                // Each block is its data followed by crcLength check bytes, read
                                // without per-byte logging. The whole block is logged once its
                                // check is known.
                                left = (rem > size) ? size : rem;
                                WaitForBytes(left + crcLength);
                                serRead(singleBuffer, 0, left + crcLength, true);
                                byte[] rcrc = new byte[crcLength];
                                Array.Copy(singleBuffer, left, rcrc, 0, crcLength);
                                byte[] computed = new byte[crcLength];
                                // A good block is copied to its offset in result and answered with
                                // 6; rem shrinks only on this path.
                                if (verifyCRC(singleBuffer, left, rcrc, ref computed))
                                {
                                    Array.Copy(singleBuffer, 0, result, num7, left);
                                    num7 += left;
                                    rem -= left;
                                    byte[] onebyte = new byte[1];
                                    onebyte[0] = 6;
                                    serWrite(onebyte, 0, 1);
                                    SendCommand2Helper_TransferToBuffers(left, singleBuffer);
                                    if (ReceiveLogSB != null)
                                    {
                                        ReceiveLogSB.AppendLine(Resources.OK);
                                    }
                                }
                                else
                                {
                                    // A bad block is logged with the computed check, answered with
                                    // 0x15 and not counted, so the next pass reads a block of the
                                    // same size again. The loop ends only when every block has
                                    // passed or WaitForBytes throws.
                                    if (ReceiveLogSB != null)
                                    {
                                        ReceiveLogSB.Append(Resources.Failed);
                                        for (int p = 0; p < crcLength; p++)
                                        {
                                            ReceiveLogSB.Append(computed[p].ToString(Resources.X2));
                                        }
                                        ReceiveLogSB.AppendLine(Resources.SendCommand2);
                                    }
                                    byte[] writeBuffer = new byte[1];
                                    writeBuffer[0] = 0x15;
                                    serWrite(writeBuffer, 0, 1);
                                    SendCommand2Helper_TransferToBuffers(left, singleBuffer);
                                }
                            }
                            // A final event reports position equal to maximum once all blocks have
                            // arrived.
                            if (GProgress != null)
                            {
                                e.maximum = bytesToReceive;
                                e.position = bytesToReceive - rem;
                                GProgress(this, e);
                            }
                        }
                        else if (bytesToReceive > 0)
                        {
                            // A fixed-size response is checked once as a whole, and a mismatch
                            // throws CRCErrorException with the computed bytes, which retries the
                            // exchange. With bytesToReceive at 0 nothing is read and result stays
                            // empty.
                            result = new byte[bytesToReceive];
                            WaitForBytes(bytesToReceive);
                            serRead(result, 0, bytesToReceive);
                            WaitForBytes(crcLength);
                            byte[] rcrc = new byte[crcLength];
                            serRead(rcrc, 0, crcLength);
                            byte[] computed = new byte[crcLength];
                            if (!verifyCRC(result, bytesToReceive, rcrc, ref computed))
                            {
                                throw new CRCErrorException(computed);
                            }
                        }
                        // Reached only after a full response. e1.command is the header byte, not
                        // the full command string.
                        RecvItemEventArgs e1 = new RecvItemEventArgs();
                        e1.value = result;
                        e1.command = bytes[0];
                        e1.SecondPayload = secondByteArray;
                        if (GotPayload != null)
                        {
                            GotPayload(this, e1);
                        }
                        flag = true;
                    }
                    catch (TimeoutException)
                    {
                        // Each handler clears the port, logs the failure, raises UpdateDisplay,
                        // waits one second, spends one retry and raises Retried. When no retries
                        // are left, the loop ends and TimedOut is raised below.
                        NativeMethods.OutputDebugString(Resources.Timeout + " for command " + command + Environment.NewLine);
                        try
                        {
                            // Discard failures are swallowed so that the retry path itself does
                            // not throw here.
                            DiscardInBuffer();
                            DiscardOutBuffer();
                        }
                        catch (Exception)
                        {
                        }
                        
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
                        if (UpdateDisplay != null)
                        {
                            UpdateDisplay(this, new EventArgs());
                        }

                        Thread.Sleep(1000);
                        i--;
                        if (Retried != null)
                        {
                            Retried(this, new EventArgs());
                        }
                        if (i < 1)
                        {
                            flag = true;
                        }
                    }
                    catch (NACKException)
                    {
                        NativeMethods.OutputDebugString(Resources.Exception);

                        // Bytes already buffered are read one at a time before the discard, so the
                        // next attempt starts with an empty input buffer.
                        while (this.BytesToRead > 0)
                        {
                            this.ReadByte();
                        }
                        try
                        {
                            this.DiscardInBuffer();
                            this.DiscardOutBuffer();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        if (this.ReceiveLogSB != null)
                        {
                            this.ReceiveLogSB.AppendLine(Resources.NAKd);
                        }
                        if (this.ASCIIReceiveLogsSB != null)
                        {
                            this.ASCIIReceiveLogsSB.AppendLine(Resources.NAKd);
                        }
                        if (this.InterpretedLogsSB != null)
                        {
                            this.InterpretedLogsSB.AppendLine(Resources.NAKd);
                        }
                        if (this.CombinedLogSB != null)
                        {
                            this.CombinedLogSB.AppendLine(Resources.NAKd);
                        }
                        if (this.UpdateDisplay != null)
                        {
                            this.UpdateDisplay(this, new EventArgs());
                        }
                        Thread.Sleep(1000);
                        i--;
                        if (this.Retried != null)
                        {
                            this.Retried(this, new EventArgs());
                        }
                        if (i < 1)
                        {
                            flag = true;
                        }
                    }
                    catch (CRCErrorException ex)
                    {
                        NativeMethods.OutputDebugString(Resources.CRCException);

                        while (this.BytesToRead > 0)
                        {
                            this.ReadByte();
                        }
                        try
                        {
                            this.DiscardInBuffer();
                            this.DiscardOutBuffer();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        // The full exception text goes to the receive and combined logs, while the
                        // ASCII and interpreted logs get only a short note.
                        if (this.ReceiveLogSB != null)
                        {
                            this.ReceiveLogSB.Append(Resources.Error);
                            this.ReceiveLogSB.Append(ex.ToString());
                            this.ReceiveLogSB.AppendLine(Resources.TORLANOR_ThermaDataLoggerMKIICommsSupportSendCommand2);
                        }
                        if (this.ASCIIReceiveLogsSB != null)
                        {
                            this.ASCIIReceiveLogsSB.AppendLine(Resources.CRCError);
                        }
                        if (this.InterpretedLogsSB != null)
                        {
                            this.InterpretedLogsSB.AppendLine(Resources.CRCError);
                        }
                        if (this.CombinedLogSB != null)
                        {
                            this.CombinedLogSB.Append(Resources.Error);
                            this.CombinedLogSB.Append(ex.ToString());
                            this.CombinedLogSB.AppendLine(Resources.TORLANOR_ThermaDataLoggerMKIICommsSupportSendCommand2);
                        }
                        if (this.UpdateDisplay != null)
                        {
                            this.UpdateDisplay(this, new EventArgs());
                        }
                        Thread.Sleep(1000);
                        i--;
                        if (this.Retried != null)
                        {
                            this.Retried(this, new EventArgs());
                        }
                        if (i < 1)
                        {
                            flag = true;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        NativeMethods.OutputDebugString(Resources.InvalOp);

                        // Port calls can throw InvalidOperationException here too, so the draining
                        // has its own try.
                        try
                        {
                            while (this.BytesToRead > 0)
                            {
                                this.ReadByte();
                            }
                            this.DiscardInBuffer();
                            this.DiscardOutBuffer();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        // Unlike the other handlers, this one waits before logging, but it spends
                        // a retry in the same way.
                        Thread.Sleep(1000);
                        if (this.ReceiveLogSB != null)
                        {
                            this.ReceiveLogSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
                        }
                        if (this.ASCIIReceiveLogsSB != null)
                        {
                            this.ASCIIReceiveLogsSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
                        }
                        if (this.InterpretedLogsSB != null)
                        {
                            this.InterpretedLogsSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
                        }
                        if (this.CombinedLogSB != null)
                        {
                            this.CombinedLogSB.AppendLine(Resources.SR_MKIICommsSupport_SendCommand2_InvalOp);
                        }
                        if (this.UpdateDisplay != null)
                        {
                            this.UpdateDisplay(this, new EventArgs());
                        }
                        i--;
                        if (this.Retried != null)
                        {
                            this.Retried(this, new EventArgs());
                        }
                        if (i < 1)
                        {
                            flag = true;
                        }
                    }
                }
                // i reaches 0 only when every retry was spent, so TimedOut fires here only then and
                // never together with GotPayload.
                if ((i < 1) && (this.TimedOut != null))
                {
                    this.TimedOut(this, new EventArgs());
                }
            }
            finally
            {
                // Cleared however the exchange ends, including the early return on '?', so the
                // next waiting worker thread can claim the port.
                isHandlingComms = false;
            }
        }

        /// <summary>
        /// Logs a whole received block, data plus check bytes, to the receive, combined and ASCII
        /// logs. packetLength is the data length and crcLength is added to it, so crcLength must
        /// still match the block just read.
        /// </summary>
        private void SendCommand2Helper_TransferToBuffers(int packetLength, byte[] iBuff)
        {
            if (ReceiveLogSB != null)
            {
                ReceiveLogSB.Append(Resources.Packet);
            }
            for (int k = 0; k < packetLength + crcLength; k++)
            {
                if (ReceiveLogSB != null)
                {
                    ReceiveLogSB.Append(iBuff[k].ToString(Resources.X2));
                    ReceiveLogSB.Append(iBuff[k].ToString(Resources.SerRead));
                }
                if (CombinedLogSB != null)
                {
                    CombinedLogSB.Append(@"{\cf1 ");
                    CombinedLogSB.Append(iBuff[k].ToString(Resources.X2));
                    CombinedLogSB.Append("} ");
                }
                if (ASCIIReceiveLogsSB != null)
                {
                    if (iBuff[k] < 32)
                    {
                        ASCIIReceiveLogsSB.Append(Resources.SerRead);
                    }
                    else
                    {
                        ASCIIReceiveLogsSB.Append((char)iBuff[k]);
                    }
                }
            }
        }

        /// <summary>
        /// Uses a 2-second base, which gives a 2.5-second deadline.
        /// </summary>
        private void WaitForBytes(int bytesToWaitFor)
        {
            WaitForBytes(bytesToWaitFor, 2);
        }

        /// <summary>
        /// Polls BytesToRead every 5 ms until bytesToWaitFor bytes are buffered, and returns at
        /// once for a count of 0 or less. The deadline is delayInSeconds plus 500 ms from now. When
        /// it passes, the partial bytes are read and logged, the rest is drained, and a
        /// TimeoutException is thrown for SendCommand2's retry handler.
        /// </summary>
        private void WaitForBytes(int bytesToWaitFor, int delayInSeconds)
        {
            DateTime time = DateTime.Now + new TimeSpan(0, 0, 0, delayInSeconds, 500);
            while (BytesToRead < bytesToWaitFor)
            {
                Thread.Sleep(5);
                if (DateTime.Now > time)
                {
                    // Dump what's in the buffer so far
                    byte[] dump = new byte[BytesToRead];
                    serRead(dump, 0, dump.Length, true);
                    for (int x = 0; x < dump.Length; x++)
                    {
                        byte dumpbyte = dump[x];
                        if (ReceiveLogSB != null)
                        {
                            ReceiveLogSB.Append(dumpbyte.ToString(Resources.X2));
                            ReceiveLogSB.Append(Resources.SerRead);
                        }
                        if (CombinedLogSB != null)
                        {
                            CombinedLogSB.Append(@"{\cf1 ");
                            CombinedLogSB.Append(dumpbyte.ToString(Resources.X2));
                            CombinedLogSB.Append("} ");
                        }
                        if (ASCIIReceiveLogsSB != null)
                        {
                            if (dumpbyte < 32)
                            {
                                ASCIIReceiveLogsSB.Append(Resources.SerRead);
                            }
                            else
                            {
                                ASCIIReceiveLogsSB.Append((char)dumpbyte);
                            }
                        }
                    }
                    if (UpdateDisplay != null)
                    {
                        EventArgs e = new EventArgs();
                        UpdateDisplay(this, e);
                    }
                    // Get rid of the remainder
                    while (BytesToRead > 0)
                    {
                        serRead();
                    }
                    throw new TimeoutException();
                }
            }
        }

        private void serRead(byte[] arr, int offset, int count)
        {
            serRead(arr, offset, count, false);
        }

        /// <summary>
        /// Reads count bytes one by one into arr, starting at offset, and reads nothing for a count
        /// of 0. deferWriting skips the per-byte logging.
        /// </summary>
        private void serRead(byte[] arr, int offset, int count, bool deferWriting)
        {
            int i = offset;
            while (count > 0)
            {
                arr[i] = serRead(deferWriting);
                i++;
                count--;
            }
        }

        private byte serRead()
        {
            return serRead(false);
        }

        /// <summary>
        /// ReadByte runs under lock(this), the lock serWrite holds during its write, so a read
        /// cannot run inside that section. The int result is logged in hex and then narrowed to a
        /// byte.
        /// </summary>
        private byte serRead(bool deferWriting)
        {
            int data = 0;
            lock (this)
            {
                data = ReadByte();
            }
            if (!deferWriting)
            {
                if (ReceiveLogSB != null)
                {
                    ReceiveLogSB.Append(data.ToString(Resources.X2));
                    ReceiveLogSB.Append(Resources.SerRead);
                }
                if (CombinedLogSB != null)
                {
                    CombinedLogSB.Append(@"{\cf1 ");
                    CombinedLogSB.Append(data.ToString(Resources.X2));
                    CombinedLogSB.Append("}");
                    CombinedLogSB.Append(Resources.SerRead);
                }
                if (ASCIIReceiveLogsSB != null)
                {
                    if (data < 32)
                    {
                        ASCIIReceiveLogsSB.Append(Resources.SerRead);
                    }
                    else
                    {
                        ASCIIReceiveLogsSB.Append((char)data);
                    }
                }
                if (UpdateDisplay != null)
                {
                    EventArgs e = new EventArgs();
                    UpdateDisplay(this, e);
                }
            }
            // Yields the rest of the time slice after each byte.
            Thread.Sleep(0);
            return (byte)data;
        }

        /// <summary>
        /// Counts Environment.NewLine occurrences in the given builder, stepping two characters
        /// past each match; a null builder gives 0. For example, a, CRLF, b, CRLF gives 2. The
        /// parameter hides the field of the same name.
        /// </summary>
        private int CalcFudge(StringBuilder CombinedLogSB)
        {
            if (CombinedLogSB != null)
            {
                int fudge = 0;
                int found = 0;
                string s = CombinedLogSB.ToString();
                while ((found = s.IndexOf(Environment.NewLine, found)) != -1)
                {
                    found += 2;
                    ++fudge;
                }
                return fudge;
            }
            return 0;
        }

        /// <summary>
        /// Logs each byte first and then writes the array under lock(this). isHandlingComms is set
        /// for the write so that thePort_DataReceived leaves the port alone. It is then restored,
        /// so a worker thread that already owns the port keeps it.
        /// </summary>
        private void serWrite(byte[] array, int offset, int length)
        {
            for (int i = offset; i < (offset + length); i++)
            {
                if (SendLog != null)
                {
                    SendLog.Append(array[i].ToString(Resources.X2));
                    SendLog.Append(Resources.SerRead);
                    if (array[i] == 4)
                    {
                        SendLog.AppendLine();
                    }
                }
                if (CombinedLogSB != null)
                {
                    CombinedLogSB.Append(array[i].ToString(Resources.X2));
                    CombinedLogSB.Append(Resources.SerRead);
                    if (array[i] == 4)
                    {
                        CombinedLogSB.AppendLine();
                    }
                }
            }
            lock (this)
            {
                bool previousState = isHandlingComms;
                isHandlingComms = true;
                // Input is discarded both before and right after the write, so only bytes that
                // arrive after this method returns are left for the reply read.
                DiscardInBuffer();
                // Holds the lock for about 2 ms per byte written, spinning with Sleep(0); a 2-byte
                // header holds it for about 4 ms.
                DateTime finish = DateTime.Now;
                finish = finish.AddMilliseconds(length * 2);
                RtsEnable = true;
                DtrEnable = true;
                Write(array, offset, length);
                DiscardInBuffer();
                while (DateTime.Now < finish)
                {
                    Thread.Sleep(0);
                }
                RtsEnable = true;
                DtrEnable = true;
                isHandlingComms = previousState;
            }
            if (UpdateDisplay != null)
            {
                EventArgs e = new EventArgs();
                UpdateDisplay(this, e);
            }
            Thread.Sleep(0);
        }

        /// <summary>
        /// Handles bytes that arrive with no exchange in progress by reading and logging them
        /// through serRead until the buffer is empty, ignoring TimeoutException and IOException.
        /// While isHandlingComms is set it does nothing, so replies are left for SendCommand2.
        /// </summary>
        private void thePort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!isHandlingComms)
            {
                while (this.BytesToRead > 0)
                {
                    try
                    {
                        this.serRead();
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Computes the check for the first payloadlength bytes into value and compares it with
        /// rcrc. The one-byte form XORs the bytes onto a seed of 188, so {0x01, 0x02} gives 0xBC ^
        /// 0x01 ^ 0x02 = 0xBF. The two-byte form is Crc16 (reflected polynomial 0xA001, start 0,
        /// result inverted), low byte first. Any other crcLength returns false.
        /// </summary>
        private bool verifyCRC(byte[] payload, int payloadlength, byte[] rcrc, ref byte[] value)
        {
            if (crcLength == 1)
            {
                // An empty payload passes without writing to value.
                if (payloadlength == 0)
                {
                    return true;
                }
                byte crc = 188;
                for (int j = 0; j < payloadlength; j++)
                {
                    crc ^= payload[j];
                }
                if (value != null)
                {
                    value[0] = crc;
                }
                return crc == rcrc[0];
            }
            else if (crcLength == 2)
            {
                Crc16 crc16 = new Crc16();
                byte[] computed = crc16.ComputeChecksumBytes(payload, payloadlength);
                // value must be non-null and hold at least two bytes here.
                Array.Copy(computed, 0, value, 0, 2);
                return ((computed[0] == rcrc[0]) && (computed[1] == rcrc[1]));
            }
            return false;
        }
    }
}
