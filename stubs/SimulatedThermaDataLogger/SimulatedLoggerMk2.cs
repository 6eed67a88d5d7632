// Simulated device: a ThermaData Logger Mk2, answering the lettered commands LoggerMk2 sends through
// MKIICommsSupport.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SimulatedThermaDataLogger
{
    /// <summary>
    /// Exchange per command: host "X:", logger ACK ('f' with CRC-16, or 0x06 with the 0xBC XOR checksum when
    /// UseCrc16 is off), host payload + checksum (E 4, I 81, R 3, G 1 bytes) answered with NAK (21) when the
    /// checksum is wrong, logger "X" + revision ('%' CRC-16, ':' XOR), host ACK, then the reply + checksum; "G"
    /// replies with its length in words and packets of 1000 (500) bytes, each ACKed or NAKed (then resent).
    /// </summary>
    public class SimulatedLoggerMk2 : SimulatedCradle
    {
        public const byte StatusWaiting = 1, StatusLogging = 2, StatusStopped = 3;

        private readonly byte[] _settings = new byte[81];
        private readonly List<short>[] _readings = { new List<short>(), new List<short>() };
        private TimeSpan _clockOffset;

        public SimulatedLoggerMk2(string serialNumber, byte typeCode) : base(serialNumber)
        {
            UseCrc16 = true;
            TypeCode = typeCode;
            Status = StatusStopped;
            BatteryHalfVolts = 7;
            LogStartTime = new DateTime(2005, 1, 1);
            Encoding.ASCII.GetBytes("SIM MK2").CopyTo(_settings, 0);
            PutInt16(_settings, 39, 60);
            PutInt16(_settings, 41, 850);
            PutInt16(_settings, 43, -400);
            PutInt16(_settings, 50, 1250);
            PutInt16(_settings, 52, -400);
            CurrentReadings = new short[] { 215, 40 };
        }

        public bool UseCrc16 { get; set; }
        public byte TypeCode { get; set; }
        public byte Status { get; set; }
        public byte BatteryHalfVolts { get; set; }
        public DateTime LogStartTime { get; set; }

        /// <summary>
        /// Current readings of inputs 1 and 2, in tenths of the logger's units.
        /// </summary>
        public short[] CurrentReadings { get; private set; }

        /// <summary>
        /// The next N command handshakes are answered with NAK.
        /// </summary>
        public int NakNextCommands { get; set; }

        /// <summary>
        /// The next N replies (or "G" packets) go out with a wrong checksum.
        /// </summary>
        public int CorruptNextReplies { get; set; }

        public int CommandsReceived { get; private set; }
        public int PacketsResent { get; private set; }

        public DateTime Clock
        {
            get { return DateTime.Now + _clockOffset; }
            set { _clockOffset = value - DateTime.Now; }
        }

        /// <summary>
        /// The 81-byte settings block last written with "I" (title 0-31, flags 32, interval 39, limits, trims,
        /// password 67-75, ...).
        /// </summary>
        public byte[] Settings
        {
            get { return _settings; }
        }

        public string Title
        {
            get { return Encoding.ASCII.GetString(_settings, 0, 32).TrimEnd('\0'); }
        }

        public IList<short> Readings(int input)
        {
            return _readings[input - 1];
        }

        protected override void Run()
        {
            int previous = -1;
            while (!Stopped)
            {
                int b = Receive(100);
                if (b == ':' && previous >= 'A' && previous <= 'Z')
                {
                    Command((char)previous);
                    b = -1;
                }
                if (b != -1)
                {
                    previous = b;
                }
            }
        }

        private void Command(char command)
        {
            CommandsReceived++;
            if (NakNextCommands > 0)
            {
                NakNextCommands--;
                Send(21);
                return;
            }
            Send(UseCrc16 ? (byte)'f' : (byte)6);
            int length = command == 'E' ? 4 : command == 'I' ? 81 : command == 'R' ? 3 : command == 'G' ? 1 : 0;
            var payload = new byte[length];
            if (length > 0)
            {
                var received = ReceiveBytes(length + ChecksumLength);
                if (received == null)
                {
                    return;
                }
                Array.Copy(received, payload, length);
                if (!Checksum(payload).SequenceEqual(received.Skip(length)))
                {
                    Send(21);
                    return;
                }
            }
            // The command takes effect once its payload is in; the reply waits for the host's ACK.
            byte[] reply = command == 'G' ? null : Execute(command, payload);
            Send((byte)command, UseCrc16 ? (byte)'%' : (byte)':');
            if (Receive(3000) != 6)
            {
                return;
            }
            if (command == 'G')
            {
                SendReadings(payload[0]);
                return;
            }
            if (reply.Length > 0)
            {
                Send(reply.Concat(NextChecksum(reply)).ToArray());
            }
        }

        private byte[] Execute(char command, byte[] payload)
        {
            switch (command)
            {
                case 'Q':
                    return new[] { TypeCode };
                case 'M':
                    return StatusBlock();
                case 'C':
                case 'D':
                    var reading = new byte[2];
                    PutInt16(reading, 0, CurrentReadings[command - 'C']);
                    return reading;
                case 'E':
                    Clock = new DateTime(2005, 1, 1).AddSeconds(GetInt32(payload, 0));
                    return new byte[0];
                case 'I':
                    payload.CopyTo(_settings, 0);
                    return new byte[0];
                case 'S':
                    if (Status != StatusStopped)
                    {
                        return new byte[] { 1 };
                    }
                    _readings[0].Clear();
                    _readings[1].Clear();
                    int delay = GetInt32(_settings, 63);
                    LogStartTime = Clock.AddSeconds(delay);
                    Status = delay > 0 ? StatusWaiting : StatusLogging;
                    return new byte[] { 8 };
                case 'T':
                    if (Status == StatusStopped)
                    {
                        return new byte[] { 4 };
                    }
                    Status = StatusStopped;
                    return new byte[] { 8 };
                case 'R':
                    if (Encoding.ASCII.GetString(payload) != SerialNumber.Substring(0, 3))
                    {
                        return new byte[] { 1 };
                    }
                    _readings[0].Clear();
                    _readings[1].Clear();
                    Status = StatusStopped;
                    return new byte[] { 8 };
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// The 118-byte "M" reply: clock, alarm counts, serial number, battery, the settings block at 23-103 with the
        /// logger's own count and start time, last readings, status, type and the 32-bit count at 114.
        /// </summary>
        private byte[] StatusBlock()
        {
            var block = new byte[118];
            PutInt32(block, 0, (int)(Clock - new DateTime(2005, 1, 1)).TotalSeconds);
            Encoding.ASCII.GetBytes(SerialNumber.PadRight(9, '\0').Substring(0, 9)).CopyTo(block, 12);
            block[22] = BatteryHalfVolts;
            _settings.CopyTo(block, 23);
            int count = _readings[0].Count;
            PutInt16(block, 56, (short)count);
            PutInt32(block, 58, (int)(LogStartTime - new DateTime(2005, 1, 1)).TotalSeconds);
            PutInt16(block, 104, CurrentReadings[0]);
            PutInt16(block, 106, CurrentReadings[1]);
            block[108] = Status;
            block[109] = TypeCode;
            PutInt32(block, 114, count);
            return block;
        }

        private void SendReadings(int input)
        {
            var readings = input == 1 || input == 2 ? _readings[input - 1] : new List<short>();
            var data = new byte[readings.Count * 2];
            for (int i = 0; i < readings.Count; i++)
            {
                PutInt16(data, i * 2, readings[i]);
            }
            Send((byte)(readings.Count >> 8), (byte)readings.Count);
            int packetSize = UseCrc16 ? 1000 : 500;
            for (int offset = 0; offset < data.Length;)
            {
                var packet = data.Skip(offset).Take(packetSize).ToArray();
                Send(packet.Concat(NextChecksum(packet)).ToArray());
                int answer = Receive(5000);
                if (answer == 6)
                {
                    offset += packet.Length;
                }
                else if (answer == 21)
                {
                    PacketsResent++;
                }
                else
                {
                    return;
                }
            }
        }

        private int ChecksumLength
        {
            get { return UseCrc16 ? 2 : 1; }
        }

        private byte[] Checksum(byte[] data)
        {
            if (UseCrc16)
            {
                return Crc16(data, 0, data.Length);
            }
            byte sum = 0xBC;
            foreach (byte b in data)
            {
                sum ^= b;
            }
            return new[] { sum };
        }

        private byte[] NextChecksum(byte[] data)
        {
            var checksum = Checksum(data);
            if (CorruptNextReplies > 0)
            {
                CorruptNextReplies--;
                checksum[0] ^= 0xFF;
            }
            return checksum;
        }

        private byte[] ReceiveBytes(int count)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                int b = Receive(3000);
                if (b < 0)
                {
                    return null;
                }
                bytes[i] = (byte)b;
            }
            return bytes;
        }

        private static void PutInt16(byte[] array, int index, short value)
        {
            array[index] = (byte)(value >> 8);
            array[index + 1] = (byte)value;
        }

        private static void PutInt32(byte[] array, int index, int value)
        {
            array[index] = (byte)(value >> 24);
            array[index + 1] = (byte)(value >> 16);
            array[index + 2] = (byte)(value >> 8);
            array[index + 3] = (byte)value;
        }

        private static int GetInt32(byte[] array, int index)
        {
            return (array[index] << 24) | (array[index + 1] << 16) | (array[index + 2] << 8) | array[index + 3];
        }
    }
}
