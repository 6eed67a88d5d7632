namespace TORLANOR.WifiLogger.Packets
{
	using System;
	using System.ComponentModel;
	using TORLANOR.WifiLogger.Types;

	/// <summary>
	/// Live information packet
	/// <list type="table">
	/// <item>
	/// <term>Field</term>
	/// <description>Description</description>
	/// </item>
	/// <item>
	/// <term>index 0</term>
	/// <description>Packet No, always 0x02</description>
	/// </item>
	/// <item>
	/// <term>index 1-3</term>
	/// <description>Sensor 1 Reading</description>
	/// </item>
	/// <item>
	/// <term>index 4-6</term>
	/// <description>Sensor 2 Reading</description>
	/// </item>
	/// <item>
	/// <term>index 7-10</term>
	/// <description>	RTC Value</description>
	/// </item>
	/// <item>
	/// <term>index 11-12</term>
	/// <description>Unused</description>
	/// </item>
	/// <item>
	/// <term>index 13</term>
	/// <description>Battery Level</description>
	/// </item>
	/// <item>
	/// <term>index 14-29</term>
	/// <description>Request GUID</description>
	/// </item>
	/// <item>
	/// <term>index 30</term>
	/// <description>Manufacturer</description>
	/// </item>
	/// <item>
	/// <term>index 31</term>
	/// <description>Signal Strength</description>
	/// </item>
	/// <item>
	/// <term>index 32-34</term>
	/// <description>Sensor 1 Maximum</description>
	/// </item>
	/// <item>
	/// <term>index 35-37</term>
	/// <description>Sensor 1 Minimum</description>
	/// </item>
	/// <item>
	/// <term>index 38-40</term>
	/// <description>Sensor 2 Maximum</description>
	/// </item>
	/// <item>
	/// <term>index 41-43</term>
	/// <description>Sensor 2 Minimum</description>
	/// </item>
	/// <item>
	/// <term>index 44</term>
	/// <description>Sensors Detected</description>
	/// </item>
	/// <item>
	/// <term>index 45</term>
	/// <description>Device Config</description>
	/// </item>
	/// </list>
	/// </summary>
	public class LiveInformationPacket : PacketBase
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public LiveInformationPacket()
		{
            // Defaults to the error value so that an unparsed packet never shows a plausible
            // temperature. The max and min properties have no default, so GetBytes throws until
            // they are set.
            Sensor1LiveReading = new TemperatureStorage(TemperatureReadingType.Unknown, TemperatureStorage.TemperatureStorageConstructorValue.Error);
            Sensor2LiveReading = new TemperatureStorage(TemperatureReadingType.Unknown, TemperatureStorage.TemperatureStorageConstructorValue.Error);
		}

        /// <summary>
        /// gets or sets the Request ID relating to this packet, always returns GUID.Empty
        /// </summary>
        public override Guid RequestID { get { return Guid.Empty; } set { } }

		#endregion

		private SensorTypes sensors;
		private InstrumentSettings deviceConfig;
		private InstrumentSettings2 deviceConfig2;

		/// <summary>
		/// Gets the packet type
		/// </summary>
		public static new byte PacketNo { get { return 0x02; } }

		/// <summary>
		/// Gets the packet size
		/// </summary>
		public static new int PacketSize { get { return 64; } }

		#region Public Properties

		/// <summary>
		/// Gets or sets the device manufacturer
		/// </summary>
		[Description("The device manufacturer")]
		[Category("Information")]
		public DeviceManufacturer Manufacturer { get; set; }

		/// <summary>
		/// Gets or sets the datetime when the logger read the temperatures, this is as provided by the logger not the server
		/// </summary>
		[Description("When the readings were captured")]
		[Category("Information")]
		public DateTime? RealTimeClockValueAtCapture { get; set; }

		/// <summary>
		/// Gets or sets the sensor 1 live reading, can be ErrorValue or NoProbe to indicate that either there was an error reading the value or no probe was present respectively
		/// </summary>
		[Description("The live temperature")]
		[Category("Sensor 1")]
		public TemperatureStorage Sensor1LiveReading { get; set; }

		/// <summary>
		/// Gets or sets the sensor 2 live reading, can be ErrorValue or NoProbe to indicate that either there was an error reading the value or no probe was present respectively
		/// </summary>
		[Description("The live temperature")]
		[Category("Sensor 2")]
		public TemperatureStorage Sensor2LiveReading { get; set; }

		/// <summary>
		/// Gets or sets the request source that requested the live reading
		/// </summary>
		[Description("The request source")]
		[Category("Sensor 2")]
		public Guid RequestSource { get; set; }

		/// <summary>
		/// Gets or sets the battery level
		/// </summary>
		[Description("The current battery level")]
		[Category("Sensor 2")]
		public byte BatteryLevel { get; set; }

		/// <summary>
		/// Gets or sets the sensor 1 maximum value since last reset
		/// </summary>
		[Description("The maximum value since last reset")]
		[Category("Sensor 1")]
		public TemperatureStorage Sensor1Maximum { get; set; }

		/// <summary>
		/// Gets or sets the sensor 1 minimum value since last reset
		/// </summary>
		[Description("The minimum value since last reset")]
		[Category("Sensor 1")]
		public TemperatureStorage Sensor1Minimum { get; set; }

		/// <summary>
		/// Gets or sets the sensor 2 maximum value since last reset
		/// </summary>
		[Description("The maximum value since last reset")]
		[Category("Sensor 2")]
		public TemperatureStorage Sensor2Maximum { get; set; }

		/// <summary>
		/// Gets or sets the sensor 2 minimum value since last reset
		/// </summary>
		[Description("The minimum value since last reset")]
		[Category("Sensor 2")]
		public TemperatureStorage Sensor2Minimum { get; set; }

		/// <summary>
		/// Gets or sets the device configuration
		/// </summary>
		[Description("The Device Configuration")]
		[Category("Logger Information")]
		public InstrumentSettings DeviceConfig
		{
			get { return deviceConfig; }
			set { deviceConfig = value; }
		}

		/// <summary>
		/// Gets or sets the device configuration 2 - not reported by logger
		/// </summary>
		[Description("The Device Configuration Part 2")]
		[Category("Logger Information")]
		public InstrumentSettings2 DeviceConfig2
		{
			get { return deviceConfig2; }
			set { deviceConfig2 = value; }
		}

		/// <summary>
		/// Gets the sensor types
		/// </summary>
		[Description("The sensor types")]
		[Category("Logger Information")]
		public SensorTypes Sensors
		{
			get { return sensors; }
			private set { sensors = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initialises a new instance of the LiveInformationPacket class from a packet data
		/// </summary>
		/// <param name="value">array containing the packet data</param>
		/// <exception cref="ArgumentNullException">thrown if the passed array is null</exception>
		/// <exception cref="ArgumentOutOfRangeException">thrown if the passed array does not fit the packet structure</exception>
		public LiveInformationPacket(byte[] value) : this()
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}
			// The length must match exactly, unlike the device information packet, which accepts a
			// longer buffer. A 65-byte array is rejected.
			if (value.Length != PacketSize)
			{
				throw new ArgumentOutOfRangeException(nameof(value), "Passed array should be " + PacketSize + " bytes in length");
			}
			if (value[0] != PacketNo)
			{
				throw new ArgumentOutOfRangeException(nameof(value), "must be a packet of type " + PacketNo);
			}

			LoadInboundPacket(value);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the packet as a byte array that can be sent to the logger
		/// </summary>
		/// <returns>byte array containing this packet</returns>
		public override byte[] GetBytes()
        {
			// Bytes 11 to 12 and 46 to 63 are never set and so stay zero.
			var result = new byte[64];

			result[0] = PacketNo;

			// fill in most recent timestamp
			result.SetDateTimeToArray(7, RealTimeClockValueAtCapture);

			// fill in temperatures
			Array.Copy(Sensor1LiveReading.GetBytes(), 0, result, 1, 3);
			Array.Copy(Sensor2LiveReading.GetBytes(), 0, result, 4, 3);

			result[13] = BatteryLevel;
			Array.Copy(RequestSource.ToByteArray(), 0, result, 14, 16);
			result[30] = (byte)Manufacturer;
			result[31] = SignalStrength;

			Array.Copy(Sensor1Maximum.GetBytes(), 0, result, 32, 3);
			Array.Copy(Sensor1Minimum.GetBytes(), 0, result, 35, 3);

			Array.Copy(Sensor2Maximum.GetBytes(), 0, result, 38, 3);
			Array.Copy(Sensor2Minimum.GetBytes(), 0, result, 41, 3);

			result[44] = (byte)Sensors;
			result[45] = (byte)DeviceConfig;

			return result;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// LoadInboundPacket
		/// </summary>
		/// <param name="value">packet data byte array</param>
		private void LoadInboundPacket(byte[] value)
		{
			// Layout: readings at 1 and 4, clock at 7 to 10, battery at 13, GUID at 14 to 29,
			// manufacturer at 30, signal at 31, max and min at 32 to 43. GetBytes must use the
			// same offsets for a round trip.
			RealTimeClockValueAtCapture = value.GetDateTimeFromArray(7);

			Sensor1LiveReading = TemperatureStorage.FromArray(value, 1);
			Sensor2LiveReading = TemperatureStorage.FromArray(value, 4);
			BatteryLevel = value[13];

			var tmpGuidArray = new byte[16];
			Array.Copy(value, 14, tmpGuidArray, 0, 16);
			RequestSource = new Guid(tmpGuidArray);

			// Manufacturer, DeviceConfig and Sensors are plain casts, so unknown byte values are
			// kept as they are and not rejected.
			Manufacturer = (DeviceManufacturer)value[30];
            SignalStrength = value[31];

			Sensor1Maximum = TemperatureStorage.FromArray(value, 32);
			Sensor1Minimum = TemperatureStorage.FromArray(value, 35);

			Sensor2Maximum = TemperatureStorage.FromArray(value, 38);
			Sensor2Minimum = TemperatureStorage.FromArray(value, 41);

			DeviceConfig = (InstrumentSettings)value[45];
			Sensors = (SensorTypes)value[44];
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the current message for debug purposes
		/// </summary>
		[Category("Raw Packet")]
		[Obsolete("This is for use in the property grid only, use the GetBytes method instead")]
		public byte[] Bytes
		{
			// Builds a new array on every read, so a property grid refresh re-serialises the whole
			// packet, and it throws if any TemperatureStorage property is null.
			get { return GetBytes(); }
		}

		/// <summary>
		/// Gets or sets the signal strength between the logger and its Access Point.
		/// </summary>
		public byte SignalStrength { get; set; }

		#endregion
	}
}
