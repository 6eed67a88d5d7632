// Simulated device: a ThermaData Logger Mk1, answering the memory reads and writes LoggerMk1 sends.
using System;
using System.Text;

namespace SimulatedThermaDataLogger
{
    /// <summary>
    /// Commands: 33 hi lo reads 32 bytes of memory (answered with the bytes and their CRC-16, low byte first),
    /// 22 addr data writes one byte of 0x00-0x7F, 55 takes a reading into register 17 and A5 starts the log
    /// (clearing it when register 14 bit 6 is set). Page 0 holds the clock (BCD, registers 0-6), the limits (11,
    /// 12), interval in minutes (13), configuration (14), type (15), last reading (17), start delay (18-19),
    /// status (20, bit 5 running), log start (21-25) and the reading count (26-28); 0x40-0x5F is the user page;
    /// readings are one byte each from 0x1000.
    /// </summary>
    public class SimulatedLoggerMk1 : SimulatedCradle
    {
        private readonly byte[] _memory = new byte[0x1800];
        private TimeSpan _clockOffset;

        public SimulatedLoggerMk1(string serialNumber) : base(serialNumber)
        {
            _memory[13] = 10;
            _memory[15] = 0xFF;
            _memory[11] = ToByte(-40m);
            _memory[12] = ToByte(85m);
            WriteUserPage("SIM MK1", string.Empty, 0);
            CurrentTemperature = 21.5m;
        }

        public decimal CurrentTemperature { get; set; }

        public byte[] Memory
        {
            get { return _memory; }
        }

        public DateTime Clock
        {
            get { return DateTime.Now + _clockOffset; }
            set { _clockOffset = value - DateTime.Now; }
        }

        public bool Running
        {
            get { return (_memory[20] & 0x20) != 0; }
        }

        public int ReadingCount
        {
            get { return _memory[26] | (_memory[27] << 8) | (_memory[28] << 16); }
            private set
            {
                _memory[26] = (byte)value;
                _memory[27] = (byte)(value >> 8);
                _memory[28] = (byte)(value >> 16);
            }
        }

        public string Title
        {
            get { return Encoding.ASCII.GetString(_memory, 0x40, 13).TrimEnd('\0'); }
        }

        /// <summary>
        /// Stores readings (°C) as the running logger would, wrapping round the 2048-byte memory.
        /// </summary>
        public void Log(params decimal[] temperatures)
        {
            foreach (decimal temperature in temperatures)
            {
                _memory[0x1000 + ReadingCount % 2048] = ToByte(temperature);
                ReadingCount++;
            }
        }

        /// <summary>
        /// Title 0-12, password 13-21, signature "ETI" 22-24, trim in half degrees 25, XOR checksum 31.
        /// </summary>
        public void WriteUserPage(string title, string password, sbyte halfDegreesTrim)
        {
            Array.Clear(_memory, 0x40, 32);
            Encoding.ASCII.GetBytes(title).CopyTo(_memory, 0x40);
            Encoding.ASCII.GetBytes(password).CopyTo(_memory, 0x40 + 13);
            Encoding.ASCII.GetBytes("ETI").CopyTo(_memory, 0x40 + 22);
            _memory[0x40 + 25] = (byte)halfDegreesTrim;
            byte checksum = 0;
            for (int i = 0; i < 31; i++)
            {
                checksum ^= _memory[0x40 + i];
            }
            _memory[0x40 + 31] = checksum;
        }

        protected override void Run()
        {
            while (!Stopped)
            {
                switch (Receive(100))
                {
                    case 0x33:
                        int high = Receive(1000), low = Receive(1000);
                        if (low >= 0)
                        {
                            SendPage((high << 8) | low);
                        }
                        break;
                    case 0x22:
                        int address = Receive(1000), data = Receive(1000);
                        if (data >= 0)
                        {
                            WriteRegister(address & 0x7F, (byte)data);
                        }
                        break;
                    case 0x55:
                        _memory[17] = ToByte(CurrentTemperature);
                        break;
                    case 0xA5:
                        Start();
                        break;
                }
            }
        }

        private void SendPage(int address)
        {
            if (address < 0x20)
            {
                PutClock(Clock);
            }
            var page = new byte[34];
            Array.Copy(_memory, address, page, 0, Math.Min(32, _memory.Length - address));
            Crc16(page, 0, 32).CopyTo(page, 32);
            Send(page);
        }

        private void WriteRegister(int address, byte data)
        {
            if (address > 6)
            {
                _memory[address] = data;
                return;
            }
            PutClock(Clock);
            _memory[address] = data;
            try
            {
                Clock = new DateTime(2000 + FromBcd(_memory[6]), FromBcd(_memory[5]), FromBcd(_memory[4]),
                    FromBcd((byte)(_memory[2] & 0x3F)), FromBcd(_memory[1]), FromBcd(_memory[0]));
            }
            catch (ArgumentOutOfRangeException)
            {
                // A date passed through while its fields are written one at a time: kept as the registers say.
            }
        }

        private void Start()
        {
            var now = Clock;
            if ((_memory[14] & 0x40) != 0)
            {
                ReadingCount = 0;
                _memory[14] &= 0xBF;
            }
            _memory[21] = ToBcd(now.Minute);
            _memory[22] = ToBcd(now.Hour);
            _memory[23] = ToBcd(now.Day);
            _memory[24] = ToBcd(now.Month);
            _memory[25] = ToBcd(now.Year - 2000);
            _memory[20] |= 0x20;
        }

        private void PutClock(DateTime now)
        {
            _memory[0] = ToBcd(now.Second);
            _memory[1] = ToBcd(now.Minute);
            _memory[2] = ToBcd(now.Hour);
            _memory[3] = (byte)((int)now.DayOfWeek + 1);
            _memory[4] = ToBcd(now.Day);
            _memory[5] = ToBcd(now.Month);
            _memory[6] = ToBcd(now.Year - 2000);
        }

        /// <summary>
        /// General type: -40 °C is 0, half-degree steps.
        /// </summary>
        private static byte ToByte(decimal temperature)
        {
            return (byte)Math.Max(0, Math.Min(255, (temperature + 40) * 2));
        }

        private static byte ToBcd(int value)
        {
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        private static int FromBcd(byte value)
        {
            return (value >> 4) * 10 + (value & 0x0F);
        }
    }
}
