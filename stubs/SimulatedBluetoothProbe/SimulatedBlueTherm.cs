// Simulated BlueTherm classic Bluetooth probe behind the 32feet.NET 3.x stand-in (Serial Port service, PIN
// 1234). It answers 128-byte packets, each ending in a CRC-16 (reflected 0xA001, from 0, inverted) over bytes
// 0-125, little-endian at 126: command 1 = request, answered by an information packet (serial, names,
// readings, limits, trims, battery, calibration, firmware, types/units, the request's bytes 122-125 echoed);
// command 2 = set, the fields flagged in bytes 2 and 3 are stored; 0x0F = set emissivity (byte 2, hundredths)
// and 0x10 = get emissivity, both answered with the emissivity. Temperatures travel as (v + 300) x 100000 in
// four bytes, times as seconds since 1 January 2005. Packets with a wrong CRC are ignored.
using System;
using System.IO;
using System.Text;
using System.Threading;
using BluetoothSimulation;

namespace SimulatedBluetoothProbe
{
    public abstract class SimulatedBlueTherm : SimulatedBluetoothDevice
    {
        public const int PacketSize = 128;
        private const byte Thermocouple = 0x1, SwitchedOff = 0xE, SwitchOn = 0xF;
        private static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
        private static readonly DateTime Epoch = new DateTime(2005, 1, 1);

        private readonly object sync = new object();
        private readonly bool hasSecondInput;

        protected SimulatedBlueTherm(long address, string name, string serialNumber, byte sensor1Type, byte sensor2Type)
            : base(address, name, 0x000908, "1234")
        {
            SerialNumber = serialNumber;
            Sensor1Type = sensor1Type;
            Sensor2Type = sensor2Type;
            hasSecondInput = sensor2Type != 0;
            Sensor1Units = Sensor2Units = 1;
            HighLimit1 = HighLimit2 = 100m;
            LowLimit1 = LowLimit2 = -20m;
            Temperature1 = 21.5m;
            Temperature2 = 65.2m;
            BatteryMillivolts = 1300;
            BatteryTemperature = 24.0m;
            Emissivity = 95;
            CalibratedAt = new DateTime(2024, 3, 1);
        }

        public string SerialNumber { get; set; }
        public string Sensor1Name { get; set; } = string.Empty;
        public string Sensor2Name { get; set; } = string.Empty;
        public byte Sensor1Type { get; set; }
        public byte Sensor2Type { get; set; }
        /// <summary>1 = °C, 2 = °F: the probe's own display units; values always travel in °C.</summary>
        public byte Sensor1Units { get; set; }
        public byte Sensor2Units { get; set; }
        /// <summary>Temperatures at the sensors, °C, before the trim.</summary>
        public decimal Temperature1 { get; set; }
        public decimal Temperature2 { get; set; }
        public decimal HighLimit1 { get; set; }
        public decimal LowLimit1 { get; set; }
        public decimal Trim1 { get; set; }
        public DateTime TrimDate1 { get; set; } = Epoch;
        public decimal HighLimit2 { get; set; }
        public decimal LowLimit2 { get; set; }
        public decimal Trim2 { get; set; }
        public DateTime TrimDate2 { get; set; } = Epoch;
        public ushort BatteryMillivolts { get; set; }
        /// <summary>Charger state, top three bits of the battery word's high byte.</summary>
        public byte ChargerState { get; set; }
        public decimal BatteryTemperature { get; set; }
        public DateTime CalibratedAt { get; set; }
        /// <summary>Emissivity in hundredths.</summary>
        public byte Emissivity { get; set; }

        public override bool Accept(Guid service, Stream connection)
        {
            if (service != SerialPort)
            {
                return false;
            }
            var thread = new Thread(() => Serve(connection));
            thread.IsBackground = true;
            thread.Name = "Simulated BlueTherm " + SerialNumber;
            thread.Start();
            return true;
        }

        private void Serve(Stream connection)
        {
            var packet = new byte[PacketSize];
            try
            {
                while (true)
                {
                    int read = 0;
                    while (read < PacketSize)
                    {
                        int n = connection.Read(packet, read, PacketSize - read);
                        if (n <= 0)
                        {
                            return;
                        }
                        read += n;
                    }
                    byte[] reply = Answer(packet);
                    if (reply != null)
                    {
                        connection.Write(reply, 0, PacketSize);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>The reply to one packet, or null when it gets none.</summary>
        public byte[] Answer(byte[] packet)
        {
            if (BitConverter.ToUInt16(packet, 126) != Crc16(packet))
            {
                return null;
            }
            lock (sync)
            {
                switch (packet[0])
                {
                    case 1:
                        return Information(packet);
                    case 2:
                        Store(packet);
                        return null;
                    case 0x0F:
                        Emissivity = packet[2];
                        return EmissivityPacket(0x0F);
                    case 0x10:
                        return EmissivityPacket(0x10);
                    default:
                        return null;
                }
            }
        }

        public static ushort Crc16(byte[] packet)
        {
            uint crc = 0;
            for (int i = 0; i < PacketSize - 2; i++)
            {
                uint b = packet[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    bool carry = ((crc ^ b) & 1) != 0;
                    b >>= 1;
                    crc >>= 1;
                    if (carry)
                    {
                        crc ^= 0xA001;
                    }
                }
            }
            return (ushort)~crc;
        }

        private byte[] Information(byte[] request)
        {
            var p = new byte[PacketSize];
            p[0] = 1;
            p[1] = 1;
            p[2] = 0xFF;
            p[3] = 0xFF;
            Encoding.ASCII.GetBytes(SerialNumber, 0, Math.Min(9, SerialNumber.Length), p, 4);
            Encoding.ASCII.GetBytes(Sensor1Name, 0, Math.Min(20, Sensor1Name.Length), p, 14);
            Encoding.ASCII.GetBytes(Sensor2Name, 0, Math.Min(20, Sensor2Name.Length), p, 34);
            PutTemperature(p, 54, Temperature1 + Trim1);
            PutTemperature(p, 58, HighLimit1);
            PutTemperature(p, 62, LowLimit1);
            PutTemperature(p, 66, Trim1);
            PutTime(p, 70, TrimDate1);
            if (Sensor2Type == Thermocouple)
            {
                PutTemperature(p, 74, Temperature2 + Trim2);
            }
            else
            {
                p[74] = p[75] = p[76] = p[77] = 0xFF;
            }
            PutTemperature(p, 78, HighLimit2);
            PutTemperature(p, 82, LowLimit2);
            PutTemperature(p, 86, Trim2);
            PutTime(p, 90, TrimDate2);
            Array.Copy(BitConverter.GetBytes((ushort)((BatteryMillivolts & 0x1FFF) | (ChargerState << 8))), 0, p, 94, 2);
            PutTemperature(p, 96, BatteryTemperature);
            PutTime(p, 112, CalibratedAt);
            p[116] = 2;
            p[117] = 1;
            p[120] = (byte)((Sensor1Type << 4) | Sensor1Units);
            p[121] = (byte)((Sensor2Type << 4) | Sensor2Units);
            Array.Copy(request, 122, p, 122, 4);
            return Sealed(p);
        }

        private void Store(byte[] p)
        {
            byte flags2 = p[2], flags3 = p[3];
            if ((flags2 & 1) != 0)
            {
                SerialNumber = Encoding.ASCII.GetString(p, 4, 9).Trim('\0');
            }
            if ((flags2 & 2) != 0)
            {
                Sensor1Name = Encoding.ASCII.GetString(p, 14, 20).Trim('\0');
                Sensor2Name = Encoding.ASCII.GetString(p, 34, 20).Trim('\0');
            }
            if ((flags2 & 8) != 0) HighLimit1 = GetTemperature(p, 58);
            if ((flags2 & 16) != 0) LowLimit1 = GetTemperature(p, 62);
            if ((flags2 & 32) != 0)
            {
                Trim1 = GetTemperature(p, 66);
                TrimDate1 = GetTime(p, 70);
            }
            if ((flags2 & 128) != 0) HighLimit2 = GetTemperature(p, 78);
            if ((flags3 & 1) != 0) LowLimit2 = GetTemperature(p, 82);
            if ((flags3 & 2) != 0)
            {
                Trim2 = GetTemperature(p, 86);
                TrimDate2 = GetTime(p, 90);
            }
            if ((flags3 & 128) != 0)
            {
                Sensor1Units = (byte)(p[120] & 0x0F);
                Sensor2Units = (byte)(p[121] & 0x0F);
                int request = p[121] >> 4;
                if (hasSecondInput && request == SwitchedOff)
                {
                    Sensor2Type = SwitchedOff;
                }
                else if (hasSecondInput && request == SwitchOn)
                {
                    Sensor2Type = Thermocouple;
                }
            }
        }

        private byte[] EmissivityPacket(byte command)
        {
            var p = new byte[PacketSize];
            p[0] = command;
            p[1] = 1;
            p[2] = Emissivity;
            Encoding.ASCII.GetBytes(" ITE", 0, 4, p, 122);
            return Sealed(p);
        }

        private static byte[] Sealed(byte[] p)
        {
            Array.Copy(BitConverter.GetBytes(Crc16(p)), 0, p, 126, 2);
            return p;
        }

        private static void PutTemperature(byte[] p, int offset, decimal value)
        {
            Array.Copy(BitConverter.GetBytes((uint)((value + 300m) * 100000m)), 0, p, offset, 4);
        }

        private static decimal GetTemperature(byte[] p, int offset)
        {
            return BitConverter.ToUInt32(p, offset) / 100000m - 300m;
        }

        private static void PutTime(byte[] p, int offset, DateTime value)
        {
            Array.Copy(BitConverter.GetBytes((uint)(value - Epoch).TotalSeconds), 0, p, offset, 4);
        }

        private static DateTime GetTime(byte[] p, int offset)
        {
            return Epoch.AddSeconds(BitConverter.ToUInt32(p, offset));
        }
    }
}
