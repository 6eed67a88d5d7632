/*
 * Packs a date and time into one 32-bit value: day in bits 0–4, month in 5–8, year minus 2015 in
 * 9–14, seconds in 15–20, minutes in 21–26 and hours in 27–31. Getters mask and shift out their
 * field. Setters OR their masked value in without clearing old bits, so a field reads back what
 * was set only if its bits were zero before.
 */
using System;

namespace TORLANOR.WifiLogger.Types
{
    public struct DateTime_PackedForSavedReading
    {
        public UInt32 bitvector1;

        public UInt32 seconds
        {
            get
            {
                return (this.bitvector1 & 0x001f8000) >> 15;
            }
            set
            {
                this.bitvector1 |= ((value) & 0x3f) << 15;
            }
        }
        public UInt32 minutes
        {
            get
            {
                return (this.bitvector1 & 0x07e00000) >> 21;
            }
            set
            {
                this.bitvector1 |= ((value) & 0x3f) << 21;
            }
        }
        public UInt32 hours
        {
            get
            {
                return (this.bitvector1 & 0xf8000000) >> 27;
            }
            set
            {
                this.bitvector1 |= ((value) & 0x1f) << 27;
            }
        }
        public UInt32 day
        {
            get
            {
                return bitvector1 & 0x0000001f;
            }
            set
            {
                this.bitvector1 |= (((value)) & 0x1f);
            }
        }
        public UInt32 month
        {
            get
            {
                return (bitvector1 & 0x000001e0) >> 5;
            }
            set
            {
                this.bitvector1 |= (((value) & 0x0f) << 5);
            }
        }
        public UInt32 year
        {
            get
            {
                // Six year bits cover 2015 to 2078; for 15 March 2017 10:20:30 the whole value is
                // 0x528F046F.
                return ((this.bitvector1 & 0x00007e00) >> 9) + 2015;
            }
            set
            {
                this.bitvector1 |= (((value - 2015) & 0x3f) << 9);
            }
        }
    }

}
