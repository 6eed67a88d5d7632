using System;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
    /// <summary>
    /// The manufacturer settings packet allows (with the right key) the Device Upload Key to be set
    /// and other manufacturing parameters (such as serial number and manufacturer) to be set.
    /// THIS PACKET SHOULD BE USED WITH CARE - IT CAN ERASE A DEVICES PARAMETERS AND COULD RENDER IT UNUSABLE
    /// </summary>
    public class SetManufacturerSettingsPacket : PacketBase
    {
        /// <summary>
        /// Possible actions that can be performed by the Manufacturer settings packet
        /// </summary>
        [Flags]
        public enum ActionToTake
        { 
            /// <summary>
            /// Unknown value - will cause no action
            /// </summary>
            Unknown = 0, 

            /// <summary>
            /// Unused
            /// </summary>
            Spare = 1, 

            /// <summary>
            /// Unused
            /// </summary>
            Spare2 = 2, 
            
            /// <summary>
            /// Instructs the instrument to set the manufacturer
            /// </summary>
            SetManufacturer = 4, 

            /// <summary>
            /// Instructs the instrument to set the device (upload) key
            /// </summary>
            SetDeviceKey = 8, 

            /// <summary>
            /// Instruct the instrument to enter DFU mode
            /// </summary>
            EnterDFU = 16, 

            /// <summary>
            /// Instructs the instrument to set the sensor 2 calibration data
            /// </summary>
            SetSensor2CalValues = 32, 

            /// <summary>
            /// Instructs the instrument to set the sensor 1 calibration data
            /// </summary>
            SetSensor1CalValues = 64, 

            /// <summary>
            /// Instructs the instrument to set the device serial number
            /// </summary>
            SetSerialNumber = 128   
        }

        /// <summary>
        /// Defines what action to take (see ActionToTake enum for what actions might be performed)
        /// </summary>
        public ActionToTake ActionRequested;

        /// <summary>
        /// Class instance constructor (used by the factory)
        /// </summary>
        public SetManufacturerSettingsPacket() : base()
        { 
            // Arrays are sized to their fixed fields so GetBytes can copy from a freshly created
            // instance.
            this.DeviceKey = new byte[10];
            this.SerialNumber = new byte[4];
            this.Sensor1CalibrationBytes = new byte[20];
            this.Sensor2CalibrationBytes = new byte[20];
            this.NewDeviceKey = new byte[10];
        }

        /// <summary>
        /// Class instance constructor with value from byte array
        /// </summary>
        /// <param name="value">The byte array to parse in</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException will be thrown if value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException will be thrown if value is not of the correct packet type for this class</exception>
        public SetManufacturerSettingsPacket(byte[] value) 
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length != SetManufacturerSettingsPacket.PacketSize)
                throw new ArgumentOutOfRangeException("value", "Passed array should be " + SetManufacturerSettingsPacket.PacketSize + " bytes in length");

            if (value[0] != PacketNo)
                throw new ArgumentOutOfRangeException("value", "must be a packet of type " + PacketNo);
            
            // Layout: type 0, current device key 1 to 10, action 11, serial 12 to 15, calibration
            // date 16 to 18, sensor 1 calibration 19 to 38, sensor 2 calibration 39 to 58, new key
            // 59 to 68, manufacturer 69. Bytes 70 and 71 are unused.
            this.DeviceKey = new byte[10];
            Array.Copy(value, 1, DeviceKey, 0, 10);

            // The action byte is a flag set, so several actions can be requested in one packet,
            // for example SetSerialNumber | SetManufacturer = 132.
            this.ActionRequested = (ActionToTake)value[11];

            this.SerialNumber = new byte[4];
            Array.Copy(value, 12, SerialNumber, 0, 4);

            // The calibration date is a 3-byte date field, ending just before the sensor 1
            // calibration data at 19.
            this.CalibrationDate = value.GetDateFromArray(16);

            Sensor1CalibrationBytes = new byte[20];
            Array.Copy(value, 19, Sensor1CalibrationBytes, 0, 20);

            Sensor2CalibrationBytes = new byte[20];
            Array.Copy(value, 39, Sensor2CalibrationBytes, 0, 20);

            NewDeviceKey = new byte[10];
            Array.Copy(value, 59, NewDeviceKey, 0, 10);
            
            this.Manufacturer = (DeviceManufacturer)value[69];
        }

        /// <summary>
        /// The logger manufacturer
        /// </summary>
        public DeviceManufacturer Manufacturer { get; set; }

        /// <summary>
        /// The request ID - currently unused
        /// </summary>
        public override Guid RequestID
        {
            // This packet carries no request ID, so the value is always Guid.Empty and assignments
            // are ignored.
            get { return Guid.Empty; }
            set {  }
        }

        /// <summary>
        /// The logger calibration date
        /// </summary>
        public DateTime CalibrationDate { get; set; }

        /// <summary>
        /// The loggers unique serial number
        /// </summary>
        public byte[] SerialNumber { get; set; }

        /// <summary>
        /// The calibration bytes for sensor 1.  This is a linear interpolation calibration data set
        /// </summary>
        public byte[] Sensor1CalibrationBytes { get; set; }
        
        /// <summary>
        /// The calibration bytes for sensor 2.  This is a linear interpolation calibration data set
        /// </summary>
        public byte[] Sensor2CalibrationBytes { get; set; }

        /// <summary>
        /// Which packet type this clas repesents
        /// </summary>
        public static int PacketNo { get { return 7; } }
        
        /// <summary>
        /// The packet size
        /// </summary>
        public static int PacketSize { get { return 72; } }

        /// <summary>
        /// The device (upload) key
        /// </summary>
        public byte[] DeviceKey { get; set; }
        
        /// <summary>
        /// The new device key value 
        /// </summary>
        public byte[] NewDeviceKey { get; set; }

        /// <summary>
        /// Generates a byte array from the packets contents
        /// </summary>
        /// <returns>Byte array representation</returns>
        public override byte[] GetBytes()
        {
            // Each byte array property must hold at least its field length (10, 4, 20, 20, 10), or
            // Array.Copy throws.
            byte[] result = new byte[SetManufacturerSettingsPacket.PacketSize];
            result[0] = (byte)PacketNo;
            
            Array.Copy(DeviceKey, 0, result, 1, 10);

            result[11] = (byte)this.ActionRequested;

            Array.Copy(SerialNumber, 0, result, 12, 4);
            result.SetDateToArray(16, CalibrationDate);
            Array.Copy(this.Sensor1CalibrationBytes, 0, result, 19, 20);
            Array.Copy(this.Sensor2CalibrationBytes, 0, result, 39, 20);

            Array.Copy(NewDeviceKey, 0, result, 59, 10);
            
            // The manufacturer enum is stored as a single byte.
            result[69] = (byte)this.Manufacturer;

            return result;
        }
    }
}
