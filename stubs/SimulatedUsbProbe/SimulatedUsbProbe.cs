// Simulated low-cost USB temperature probe, a HID device with 64-byte reports (report ID 0 in front). It answers
// every report with its 64-byte block: serial number (UTF-16, from byte 4, up to 13 characters), sensor 1 and
// 2 reading, raw count, high limit, low limit and trim (two bytes each, (v + 250) x 40), the two calibration
// counts, firmware version, types/units (high nibble type, low nibble units) and calibration date (seconds
// since 1 January 2005). A report starting 2 (set) first stores the fields its flag bytes name: byte 2 bit 0
// serial, bits 3-5 sensor 1 high, low, trim; byte 3 bits 0-2 sensor 2 high, low, trim, bits 3-4 calibration
// counts, bit 5 types and units, bit 6 calibration date. A request (1) stores nothing.
using System;
using System.Text;
using HidSharp;

namespace SimulatedUsbProbe
{
    public class SimulatedUsbProbe : HidDevice
    {
        public const int SimulatedVendorID = 0x04D8;
        public const int SimulatedProductID = 0x003F;
        public const int BlockSize = 64;
        private static readonly DateTime Epoch = new DateTime(2005, 1, 1);

        private readonly object sync = new object();
        private readonly byte[] block = new byte[BlockSize];

        public SimulatedUsbProbe(string serialNumber, decimal temperature)
        {
            PluggedIn = true;
            Temperature = temperature;
            block[0] = 1;
            block[1] = 1;
            Encoding.Unicode.GetBytes(serialNumber, 0, Math.Min(13, serialNumber.Length), block, 4);
            Put(34, 125m);
            Put(36, -40m);
            Put(38, 0m);
            Put(44, 125m);
            Put(46, -40m);
            Put(48, 0m);
            Array.Copy(BitConverter.GetBytes((ushort)1200), 0, block, 50, 2);
            Array.Copy(BitConverter.GetBytes((ushort)52000), 0, block, 52, 2);
            block[54] = 1;
            block[55] = 4;
            block[58] = 0x11;
            Array.Copy(BitConverter.GetBytes((uint)(new DateTime(2024, 5, 1) - Epoch).TotalSeconds), 0, block, 60, 4);
            SerialNumberText = serialNumber;
        }

        public bool PluggedIn { get; set; }

        /// <summary>Temperature at the sensor, °C, before the trim.</summary>
        public decimal Temperature { get; set; }

        public string SerialNumberText { get; }

        public decimal HighLimit => Get(34);

        public decimal LowLimit => Get(36);

        public decimal Trim => Get(38);

        /// <summary>The reply to one 64-byte report: the probe's block after the report is applied.</summary>
        public byte[] Answer(byte[] report)
        {
            lock (sync)
            {
                if (report[0] == 2)
                {
                    Store(report);
                }
                Put(30, Temperature + Trim);
                Array.Copy(BitConverter.GetBytes((ushort)(1200 + (Temperature + 40m) * 266m)), 0, block, 32, 2);
                return (byte[])block.Clone();
            }
        }

        private void Store(byte[] report)
        {
            byte flags2 = report[2], flags3 = report[3];
            Copy(report, flags2 & 0x01, 4, 26);
            Copy(report, flags2 & 0x08, 34, 2);
            Copy(report, flags2 & 0x10, 36, 2);
            Copy(report, flags2 & 0x20, 38, 2);
            Copy(report, flags3 & 0x01, 44, 2);
            Copy(report, flags3 & 0x02, 46, 2);
            Copy(report, flags3 & 0x04, 48, 2);
            Copy(report, flags3 & 0x08, 50, 2);
            Copy(report, flags3 & 0x10, 52, 2);
            Copy(report, flags3 & 0x20, 58, 2);
            Copy(report, flags3 & 0x40, 60, 4);
        }

        private void Copy(byte[] report, int flag, int offset, int length)
        {
            if (flag != 0)
            {
                Array.Copy(report, offset, block, offset, length);
            }
        }

        private void Put(int offset, decimal value)
        {
            Array.Copy(BitConverter.GetBytes((ushort)((value + 250m) * 40m)), 0, block, offset, 2);
        }

        private decimal Get(int offset)
        {
            return BitConverter.ToUInt16(block, offset) / 40m - 250m;
        }

        public override string DevicePath => "simulated-usb-probe:" + SerialNumberText;

        public override int VendorID => SimulatedVendorID;

        public override int ProductID => SimulatedProductID;

        public override int ReleaseNumberBcd => 0x0104;

        public override int GetMaxInputReportLength() => BlockSize + 1;

        public override int GetMaxOutputReportLength() => BlockSize + 1;

        public override int GetMaxFeatureReportLength() => 0;

        public override string GetFileSystemName() => DevicePath;

        public override string GetFriendlyName() => "USB Probe " + SerialNumberText;

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new SimulatedUsbProbeStream(this);
        }
    }
}
