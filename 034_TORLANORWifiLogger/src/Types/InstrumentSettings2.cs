/*
 * Wraps one settings byte as bit flags: bit 0 is Sensor2AlarmHold, bit 1 AuditEnable, bit 2
 * USBIsConnected and bits 5–7 the Manufacturer code. Bits 3 and 4 pass through unchanged. Each
 * setter clears its own bits before setting them, so fields can be changed in any order and AsByte
 * returns the combined byte.
 */
namespace TORLANOR.WifiLogger.Types
{
    public class InstrumentSettings2
    {
        private byte backing;

        public InstrumentSettings2(byte source)
        {
            this.backing = source;
        }

        /// <summary>
        /// Used to determine if a USB is connected that inhibits device operation e.g. data
        /// dumps over WiFi or power off
        /// </summary>
        public bool USBIsConnected 
        {
            get
            {
                return (backing & 0x04) > 0;
            }
            set
            {
                backing &= 0xfb;
                if (value)
                    backing |= 0x04;
            }
        }

        public DeviceManufacturer Manufacturer
        {
            get
            {
                return (DeviceManufacturer)((backing & 0xe0) >> 5);
            }
            set
            {
                backing &= 0x1f;
                // Only three bits fit: value 3 on a zero byte gives 0x60, and a value of 8 or more
                // loses its upper bits in the byte cast.
                backing |= (byte)((byte)value << 5);
            }
        }

        /// <summary>
        /// Enable full audit trail tracking
        /// </summary>
        public bool AuditEnable
        {
            get
            {
                return (backing & 0x02) > 0;
            }
            set
            {
                backing &= 0xfd;
                if (value)
                    backing |= 0x02;
            }
        }

        public bool Sensor2AlarmHold
        {
            get
            {
                return (backing & 0x01) > 0;
            }
            set
            {
                backing &= 0xfe;
                if (value)
                    backing |= 0x01;
            }
        }

        public byte AsByte()
        {
            return this.backing;            
        }
    }
}
