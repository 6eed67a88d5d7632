using TORLANOR.WifiLogger;
using System;
using System.Text;

namespace TORLANOR.WifiLogger.Packets
{
    /// <summary>
    /// This packet sets the reporting functionality of the device, such as http upload endpoints and intervals
    /// </summary>
    public class SetReportingFunctionalityPacket : PacketBase
    {
        /// <summary>
        /// Which packet type this clas repesents
        /// </summary>
        public static int PacketNo { get { return 8; } }
        
        /// <summary>
        /// The packet size
        /// </summary>
        public static int PacketSize { get { return 320; } }

        /// <summary>
        /// The reporting interval
        /// </summary>
        public TimeSpan ExternalReportingInterval { get; set; }
        
        /// <summary>
        /// The reporting endpoint
        /// </summary>
        Uri externalReportingURI;

        /// <summary>
        /// The reporting endpoint
        /// </summary>
        public Uri ExternalReportingURI
        {
            // Returns the endpoint, which the setter has already checked.
            get 
            { 
                return this.externalReportingURI; 
            }
            set 
            {
                // Only https endpoints are accepted; the scheme is compared without regard to
                // case.
                if (string.Compare(value.Scheme, Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase) != 0)
                    throw new ArgumentOutOfRangeException("value", "this must be a https uri");

                // CheckHostName tests only the form of the host name and performs no lookup.
                if (Uri.CheckHostName(value.Host) == UriHostNameType.Unknown)
                    throw new ArgumentOutOfRangeException("value", "host name is not resolvable in the DNS");

                this.externalReportingURI = value; 
            }
        }
        
        /// <summary>
        /// The 32 byte shared secret used to create the hashes of the payload
        /// </summary>
        public byte[] SharedSecret { get; set; }
        
        /// <summary>
        /// The request ID - currently unused
        /// </summary>
        public override System.Guid RequestID
        {
            get { return Guid.Empty;}
            set {  }
        }
        
        /// <summary>
        /// Class instance constructor (used by the factory)
        /// </summary>
        public SetReportingFunctionalityPacket() : base()
        {
            this.ExternalReportingInterval = TimeSpan.FromHours(1);
            // Assigning through the property applies the same https and host checks as any other
            // value.
            this.ExternalReportingURI = new Uri(@"https://ip.jsontest.com/");

            this.SharedSecret = new byte[32];
            // Placeholder secret of bytes 0 to 31, used until a real value is assigned.
            for (byte loop = 0; loop < 32; loop++)
                this.SharedSecret[loop] = loop;
        }

        /// <summary>
        /// Class instance constructor with value from byte array
        /// </summary>
        /// <param name="value">The byte array to parse in</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException will be thrown if value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException will be thrown if value is not of the correct packet type for this class</exception>
        public SetReportingFunctionalityPacket(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length != SetReportingFunctionalityPacket.PacketSize)
                throw new ArgumentOutOfRangeException("value", "Passed array should be " + SetReportingFunctionalityPacket.PacketSize + " bytes in length");

            if (value[0] != PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);

            // Bytes 1 to 3 must contain the ASCII signature 'E','T','I'; byte 4 is written by
            // GetBytes but not checked when parsing.
            if (value[1] != (byte)'E' || value[2] != (byte)'T' || value[3] != (byte)'I')
                throw new ArgumentOutOfRangeException("value", "TORLANOR signature not present");

            this.SharedSecret = new Byte[32];
            Array.Copy(value, 5, this.SharedSecret, 0, 32);

            // The URI field is 260 bytes (37 to 296), zero padded, and the parsed value passes
            // through the property's https check.
            this.ExternalReportingURI = new Uri(Encoding.UTF8.GetString(value, 37, 260).TrimEnd('\0'));
            // The interval is a 16-bit second count at 297, so at most 65535 seconds; the one-hour
            // default is 3600.
            this.ExternalReportingInterval = TimeSpan.FromSeconds(BitConverter.ToUInt16(value, 297));
        }

        /// <summary>
        /// Generates a byte array from the packets contents
        /// </summary>
        /// <returns>Byte array representation</returns>
        public override byte[] GetBytes()
        {
            byte[] result = new byte[SetReportingFunctionalityPacket.PacketSize];
            result[0] = (byte)SetReportingFunctionalityPacket.PacketNo;
            result[1] = (byte)'E';
            result[2] = (byte)'T';
            result[3] = (byte)'I';
            result[4] = 0x80;

            // A secret shorter than 32 bytes leaves the remaining bytes zero; a longer one is cut
            // to 32.
            Array.Copy(this.SharedSecret, 0, result, 5, this.SharedSecret.Length > 32 ? 32 : this.SharedSecret.Length);
            
            // AbsoluteUri is used so the stored form is fully qualified; anything beyond 260 bytes
            // is dropped.
            byte[] temp = Encoding.UTF8.GetBytes(this.ExternalReportingURI.AbsoluteUri);
            Array.Copy(temp, 0, result, 37, temp.Length > 260 ? 260 : temp.Length);
            
            // The field holds at most 65535 seconds; a longer interval throws instead of wrapping.
            Array.Copy(BitConverter.GetBytes(checked((UInt16)ExternalReportingInterval.TotalSeconds)), 0, result, 297, 2);
            return result;
        }
    }
}
