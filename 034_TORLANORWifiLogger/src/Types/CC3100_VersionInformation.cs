/*
 * Holds chip version details, either as passed in or decoded from a 42-byte block at an offset.
 * The block holds ChipID as a 32-bit value at 0 and FWVersion as four 32-bit parts at 4.
 * PhyVersion follows as four single bytes at 20, NwpVersion as four 32-bit parts at 24, and
 * RomVersion as a 16-bit value at 40. Multi-byte values are read with BitConverter in host byte
 * order.
 */
using TORLANOR.WifiLogger.Types;
using System;
using System.ComponentModel;

namespace TORLANOR.WifiLogger.Types
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand the object to show each version field.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CC3100_VersionInformation
    {
        public CC3100_VersionInformation(System.Version fwVersion, System.Version PhyVersion, Version nwpVersion, UInt16 RomVersion, UInt32 ChipID)
        {
            this.ChipID = ChipID;
            this.RomVersion = RomVersion;
            this.PhyVersion = PhyVersion;
            this.NwpVersion = nwpVersion;
            this.FWVersion = fwVersion;

        }

        public CC3100_VersionInformation(byte[] source, int offset)
        {
            ChipID = BitConverter.ToUInt32(source, offset);
            // Each 32-bit part is cast to int, so a part above int.MaxValue becomes negative and
            // the Version constructor throws.
            this.FWVersion = new Version((int)BitConverter.ToUInt32(source, offset + 4), (int)BitConverter.ToUInt32(source, offset + 8), (int)BitConverter.ToUInt32(source, offset + 12), (int)BitConverter.ToUInt32(source, offset + 16));
            this.PhyVersion = new Version(source[offset + 20], source[offset + 21], source[offset + 22], source[offset + 23]);
            this.RomVersion = BitConverter.ToUInt16(source, offset + 40);
            this.NwpVersion = new Version((int)BitConverter.ToUInt32(source, offset + 24), (int)BitConverter.ToUInt32(source, offset + 28), (int)BitConverter.ToUInt32(source, offset + 32), (int)BitConverter.ToUInt32(source, offset + 36));
        }

        public System.Version FWVersion { get; private set; }
        public System.Version PhyVersion { get; private set; }
        public System.Version NwpVersion { get; private set; }
        public UInt16 RomVersion { get; private set; }
        public UInt32 ChipID { get; private set; }
    }
}
