using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using System.Linq;

namespace TORLANOR.ThermaDataStudio.Extension
{
    /// <summary>
    /// <fill>Represents the serial number of a sensor.
    /// A serial number has the format Wyyww9999:Z (e.g. A16501234:0), where</fill>
    /// </summary>
    /// <param name="W">represents the first letter.</param>
    /// <param name="yy">represents the last two digits of the year.</param>
    /// <param name="ww">represents the calendar week.</param>
    /// <param name="9999 or 9000 + 999">represents an consecutive number.</param>
    /// <param name="Z">represents the sensor number of the device(0 … 7).</param>
public class SerialKey : IComparable, IEquatable<SerialKey>
{
    /// <summary>
    /// <fill>Max value for the two-digit year</fill>
    /// </summary>
    /// <returns>63</returns>
    private const int YEAR_MAX_VALUE = 63;

    /// <summary>
    /// <fill>Min value for the full year</fill>
    /// </summary>
    /// <returns>2000</returns>
    private const int MIN_YEAR_VALUE = 2000;

    /// <summary>
    /// <fill>53 Max number of weeks in year</fill>
    /// </summary>
    /// <returns>53</returns>
    private const int WEEK_MAX_VALUE = 53;

    /// <summary>
    /// <fill>Min week number accepted when parsing</fill>
    /// </summary>
    /// <returns>1</returns>
    private const int MIN_WEEK_VALUE = 1;

    /// <summary>
    /// <fill>length of the serial key</fill>
    /// </summary>
    /// <returns>9</returns>
    private const int SERIAL_KEY_LENGTH = 9;

    /// <summary>
    /// <fill>Offset added to the device code when only three digits are used</fill>
    /// </summary>
    /// <returns>9000</returns>
    private const int DEVICE_CODE_7_DIGIT_OFFSET = 9000;
    
    /// <summary>
    /// <fill>Section of the serial key that represents the sensor number</fill>
    /// </summary>
        private static readonly BitVector32.Section SensorNumberSection = BitVector32.CreateSection(7);
    /// <summary>
    /// <fill>Section of the serial key that represents the device code</fill>
    /// </summary>
        private static readonly BitVector32.Section DeviceCodeSection = BitVector32.CreateSection(9999, SensorNumberSection);
    /// <summary>
    /// <fill>Section of the serial key that represents the week of manufacture</fill>
    /// </summary>
        private static readonly BitVector32.Section WeekSection = BitVector32.CreateSection(53, DeviceCodeSection);
    /// <summary>
    /// <fill>Section of the serial key that represents the year of manufacture</fill>
    /// </summary>
    private static readonly BitVector32.Section YearSection = BitVector32.CreateSection(63, WeekSection);
    /// <summary>
    /// <fill>Section of the serial key that represents the serial Letter</fill>
    /// </summary>
    private static readonly BitVector32.Section LetterSection = BitVector32.CreateSection(7, YearSection);
    
    /// <summary>
    /// <fill>Initialize the serialKey with the rawSerial = 0.</fill>
    /// </summary>
    private BitVector32 rawSerial = new BitVector32(0);
    /// <summary>
    /// <fill>Constructs a serial key object from a serial number string(e.g. L1820456754) and a sensor number.</fill>
    /// </summary>
    /// <exception cref="ArgumentNullException" />
    /// <exception cref="FormatException" />
    /// <exception cref="ArgumentOutOfRangeException" />
    public SerialKey(string serial, SensorNumber sensorNumber)
    {
        // A null serial is rejected here because ParseSerialString reads serial.Length without its
        // own null check.
        if (serial == null)
        {
            throw new ArgumentNullException();
        }

        // The sensor number is stored first because ParseSerialString sets only letter, year, week
        // and device code.
        rawSerial[SensorNumberSection] = (int)sensorNumber;

        // Parsing reports failure as a returned exception, which lets TryParse share the same code
        // without throwing.
        Exception e = ParseSerialString(serial);

        if (e != null)
        {
            throw e;
        }
    }

    /// <summary>
    /// <fill>Constructs a serial key from an integer representation.</fill>
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException" />
    /// <exception cref="ArgumentException" />
    public SerialKey(int serialInt)
    {
        // Any 32-bit value is accepted as the packed form, and only the letter field is checked
        // afterwards.
        rawSerial = new BitVector32(serialInt);

        Exception e = VerifySerial();
        if (e != null)
        {   
            throw e;
        }
    }

    /// <summary>
    /// <fill>Constructs a serialkey from a string.</fill>
    /// </summary>
    /// <exception cref="ArgumentNullException" />
    /// <exception cref="FormatException" />
    /// <exception cref="ArgumentOutOfRangeException" />
    public SerialKey(string serialString)
    {
        if (serialString == null)
        {
            throw new ArgumentNullException("serialString");
        }

        // Exactly one colon is expected, separating the serial part from the sensor number, as in
        // "A16501234:0".
        string[] parts = serialString.Split(new char[] { ':' });

        if (parts.Length != 2)
        {
            throw new ArgumentOutOfRangeException("serialString",
                "Unable to parse the serial number : " + serialString);
        }

        // The sensor number must parse as a byte and be a defined SensorNumber value before it is
        // stored.
        if (byte.TryParse(parts[1], out byte sensorNumber))
        {
            if (!Enum.IsDefined(typeof(SensorNumber), (SensorNumber)sensorNumber))
            {
                throw new ArgumentOutOfRangeException("serialString",
                    "Unknown sensor number : " + sensorNumber);
            }

            rawSerial[SensorNumberSection] = sensorNumber;
        }
        else
        {
            throw new ArgumentOutOfRangeException("serialString",
            "Maformed sensor number : " + parts[1]);
        }

        // The text before the colon must be the 8- or 9-character form handled by
        // ParseSerialString.
        var e = ParseSerialString(parts[0]);

        if (e != null)
        {
            throw e;
        }
    }

    /// <summary>
    /// Only year, week and device code come from the 4 BCD bytes; the letter and sensor are
    /// supplied by the caller.
    /// </summary>
    public SerialKey(byte[] serialKey, SerialLetter letter, SensorNumber sensor)
    {
        Exception e = ParseArray(serialKey, 0, letter, sensor);

        if (e != null)
        {
            throw e;
        }
    }

    /// <summary>
    /// Reads 4 bytes starting at offset, so the array needs at least offset + 4 bytes.
    /// </summary>
    public SerialKey(byte[] serialKey, int offset, SerialLetter letter, SensorNumber sensor)
    {
        Exception e = ParseArray(serialKey, offset, letter, sensor);

        if (e != null)
        {
            throw e;
        }
    }

    /// <summary>
    /// <fill>Constructs an empty serial key.</fill>
    /// </summary>
    private SerialKey()
    {
    }

    /// <summary>
    /// <fill>Returns the device code (e.g. A16501234, will return 1234)
    /// As per new format, when the seven digits are used the DeviceCode is Series 9000 
    /// 9000 will retun 0, 9100 will return 100</fill>
    /// </summary>
    public int Code
    {
        get
        {
            // Stored codes of 9000 or more are the three-digit form: 9100 returns 100, while 1234
            // is returned unchanged. A four-digit 9100 is stored the same way, so it also returns
            // 100.
            return rawSerial[DeviceCodeSection] - DEVICE_CODE_7_DIGIT_OFFSET < 0
                ? rawSerial[DeviceCodeSection] : rawSerial[DeviceCodeSection] - DEVICE_CODE_7_DIGIT_OFFSET;
        }
    }

    /// <summary>
    /// <fill>Returns the sensor number of the sensor (e.g. A16501234:1 will return 1).</fill>
    /// </summary>
    public SensorNumber SensorNumber
    {
        get
        {
            return ((SensorNumber)rawSerial[SensorNumberSection]);
        }

        set
        {
            rawSerial[SensorNumberSection] = (int)value;
        }
    }

    /// <summary>
    /// <fill>Returns the serial letter of the sensor (e.g. A16501234:1 will return 'A').</fill>
    /// </summary>
    public SerialLetter SerialLetter
    {
        get
        {
            return ((SerialLetter)rawSerial[LetterSection]);
        }

        set
        {
            rawSerial[LetterSection] = (int)value;
        }
    }
    /// <summary>
    /// <fill>Gets or set the calendar week of the serial number.</fill>
    /// </summary>
    public int Week
    {
        get
        {
            return rawSerial[WeekSection];
        }
        set
        {
            // The setter accepts week 0, but parsing accepts only 1 to 53.
            if (value > WEEK_MAX_VALUE || value < 0)
            {
                throw new ArgumentOutOfRangeException("Week", 
                    "The week is out of range, should be batween 0 and " + WEEK_MAX_VALUE);
            }

            rawSerial[WeekSection] = value;
        }
    }

    /// <summary>
    /// <fill>Gets or sets the year of the serial number.</fill>
    /// </summary>
    public int Year
    {
        get
        {
            // Only the two-digit year is stored, so 16 is returned as 2016.
            return rawSerial[YearSection] + 2000;
        }
        set
        {
            // The valid range is 2000 to 2063, because the year field holds 0 to 63 as an offset
            // from 2000.
            if (value > YEAR_MAX_VALUE + 2000 || value < MIN_YEAR_VALUE)
            {
                throw new ArgumentOutOfRangeException("Year",
                    "The year is out of range, should be batween " + MIN_YEAR_VALUE + " and " + (2000 + YEAR_MAX_VALUE));
            }

            rawSerial[YearSection] = value - 2000;
        }
    }

    public static string Get7DigitMask(SerialLetter letter)
    {
        // The letter plus seven zeros gives the 8-character form, the one whose device code has
        // three digits.
        return letter.ToString() + "0000000";
    }

    public static string Get8DigitMask(SerialLetter letter)
    {
        // The letter plus eight zeros gives the 9-character form, the one whose device code has
        // four digits.
        return letter.ToString() + "00000000";
    }

    /// <summary>
    /// <fill>Defines the equal to operator.</fill>
    /// </summary>
    /// <param name="serial1"> First serial id</param>
    /// <param name="serial2"> Second serial id</param>
    /// <returns>True if both serial ids are equal</returns>
    public static bool operator ==(SerialKey serial1, SerialKey serial2)
    {
        // The "is object" checks avoid calling this operator again, so there is no recursion.
        if ((serial1 is object) && (serial2 is object))
        {
            return serial1.Equals(serial2);
        }
        else
        {
            return object.Equals(serial1, serial2);
        }
    }

    /// <summary>
    /// <fill>Defines the Greater than operator.</fill>
    /// </summary>
    /// <param name="serial1">First serial id</param>
    /// <param name="serial2">Second serial id</param>
    /// <returns>Returns if the first serial id is greater than</returns>
    public static bool operator >(SerialKey serial1, SerialKey serial2)
    {
        if (serial1 == null)
        {
            return false;
        }

        // Keys are ordered by their packed value, in field order letter, year, week, device code,
        // sensor.
        return serial1.CompareTo(serial2) == 1 ? true : false;
    }

    /// <summary>
    /// <fill> Defines the Greater than or equal operator.</fill>
    /// </summary>
    /// <param name="serial1">First serial ID</param>
    /// <param name="serial2">Second serial ID</param>
    /// <returns> if serial1 is greater than serial2 or equals to serial 2.</returns>
    public static bool operator >=(SerialKey serial1, SerialKey serial2)
    {
        if (serial1 == null)
        {
            return false;
        }

        // Adds equality to the greater-than test; a null left side gives false.
        return serial1.CompareTo(serial2) == 1 || (serial1 == serial2) ? true : false;
    }

    /// <summary>
    /// <fill>Defines the Less than operator.</fill>
    /// </summary>
    /// <param name="serial1">First serial ID</param>
    /// <param name="serial2">second serial ID</param>
    /// <returns>Return serial2 is greater than serial1</returns>
    public static bool operator <(SerialKey serial1, SerialKey serial2)
    {
        if (serial1 == null)
        {
            return true;
        }

        // A null left side always counts as less.
        return serial1.CompareTo(serial2) == -1 ? true : false;
    }

    /// <summary>
    /// <fill>Defines the Less than or equal operator.</fill>
    /// </summary>
    /// <param name="serial1">First serial ID</param>
    /// <param name="serial2">Second serial ID</param>
    /// <returns>Serial2 is greater than or perfectly equal to serial1</returns>
    public static bool operator <=(SerialKey serial1, SerialKey serial2)
    {
        if (serial1 == null)
        {
            return true;
        }

        return serial1.CompareTo(serial2) == -1 || (serial1 == serial2) ? true : false;
    }

    /// <summary>
    /// <fill>Defines the inequal to operator.</fill>
    /// </summary>
    /// <param name="serial1">First serial ID</param>
    /// <param name="serial2">Second serial ID</param>
    /// <returns>First serial ID equals to the second serial ID or not</returns>
    public static bool operator !=(SerialKey serial1, SerialKey serial2)
    {
        // When either side is null, the result falls back to reference-based object.Equals.
        if (serial1 == null || serial2 == null)
        {
            return !(object.Equals(serial1, serial2));
        }
        else
        {
            return !serial1.Equals(serial2);
        }
    }

    /// <summary>
    /// <fill>Tries to parse a serial string(e.g. L1820456754:1) to a serail key object.</fill>
    /// </summary>
    /// <returns>False if failed. True if the parsing is successful.</returns>
    public static bool TryParse(string serial, out SerialKey key)
    {
        if (serial == null)
        {
            key = null;
            return false;
        }

        // The key is built on a private blank instance so that a failed parse never gives a
        // half-filled key to the caller.
        SerialKey parsedSerial = new SerialKey();
        string[] parts = serial.Split(new char[] { ':' });

        if (parts.Length != 2)
        {
            key = null;
            return false;
        }

        if (byte.TryParse(parts[1], out byte sensorNumber))
        {
            if (!Enum.IsDefined(typeof(SensorNumber), (SensorNumber)sensorNumber))
            {
                key = null;
                return false;
            }
            parsedSerial.rawSerial[SensorNumberSection] = sensorNumber;

            // Only a full successful parse of the serial part sets key; every other path returns
            // null and false.
            if (parsedSerial.ParseSerialString(parts[0]) == null)
            {
                key = parsedSerial;
                return true;
            }
        }
        key = null;
        return false;
    }

    public static bool TryParse(byte[] serial, int offset, SerialLetter letter, SensorNumber sensor, out SerialKey key)
    {
        if (serial == null)
        {
            key = null;
            return false;
        }
        SerialKey parsedKey = new SerialKey();

        // The byte form needs at least offset + 4 bytes holding valid BCD year and week values.
        if (parsedKey.ParseArray(serial, offset, letter, sensor) == null)
        {
            key = parsedKey;
            return true;
        }
        else
        {
            key = null;
            return false;
        }
    }

    public static bool TryParse(byte[] serial, SerialLetter letter, SensorNumber sensor, out SerialKey key)
    {
        if (serial == null)
        {
            key = null;
            return false;
        }
        SerialKey parsedKey = new SerialKey();

        if (parsedKey.ParseArray(serial, 0, letter, sensor) == null)
        {
            key = parsedKey;
            return true;
        }
        else
        {
            key = null;
            return false;
        }
    }

    /// <summary>
    /// <fill>Tries to use an integer value to a serial key object.</fill>
    /// </summary>
    /// <returns>False if failed. True if the parsing is successful. </returns>
    public static bool TryParse(int serial, out SerialKey key)
    {
        // Only the letter field is verified; year, week, code and sensor are taken as stored.
        SerialKey parsedKey = new SerialKey() { rawSerial = new BitVector32(serial) };

        if (parsedKey.VerifySerial() == null)
        {
            key = parsedKey;
            return true;
        }
        else
        {
            key = null;
            return false;
        }
    }

    /// <summary>
    /// <fill>Compares two serial keys while ignoring the sensor number.</fill>
    /// </summary>
    /// <exception cref="ArgumentException" />
    /// <returns>A signed number indicating the relative values of the serial keys without their sensor numbers.</returns>    
    public int CompareSerial(object obj)
    {
        if (obj == null)
            return 1;

        if (!(obj is SerialKey))
        {
            throw new ArgumentException("obj", "Object not of type SerialKey");
        }

        // Copies are made so that clearing the sensor field does not change either original key.
        // The copy can throw if a letter is undefined.
        SerialKey serial = new SerialKey(this.ToInt());
        SerialKey serial2 = new SerialKey(((SerialKey)obj).ToInt());
        // With the sensor bits at 0, "A16501234:0" and "A16501234:3" compare as equal.
        serial.rawSerial[SensorNumberSection] = 0;
        serial2.rawSerial[SensorNumberSection] = 0;

        return (serial.rawSerial.Data).CompareTo(serial2.rawSerial.Data);
    }

    /// <summary>
    /// <fill>Compares this instance to a specified object and returns an indication of their relative values.</fill>
    /// </summary>
    /// <exception cref="ArgumentException" />
    /// <returns>A signed number indicating the relative values of this instance and the value parameter.</returns>
    public int CompareTo(object obj)
    {
        if (obj == null)
            return 1;

        if (!(obj is SerialKey))
        {
            throw new ArgumentException("obj", "Object not of type SerialKey");
        }

        // Compares the whole packed value, so the sensor number breaks ties between otherwise
        // equal serials.
        return (this.rawSerial.Data).CompareTo(((SerialKey)obj).rawSerial.Data);
    }

    /// <summary>
    /// <fill>Copies the serial key to a byte array.</fill>
    /// </summary>
    /// <exception cref="ArgumentNullException" />
    /// <exception cref="ArgumentOutOfRangeException" />
    public void CopyToByteArray(byte[] array, int offset)
    {
        if(array is null)
        {
            throw new ArgumentNullException();
        }

        if(array.Length < offset + 4)
        {
            throw new ArgumentOutOfRangeException("array", "There is not enough space to copy the serial array.");
        }

        // The device code is split into two decimal pairs, each written as one BCD byte. Code 1234
        // gives 0x12 then 0x34, and year 16 gives 0x16.
        var deviceCode = rawSerial[DeviceCodeSection];
        // A three-digit code is stored with 9000 added, so 9123 is written as 0x91, 0x23.
        int day = deviceCode % 100;
        int month = (deviceCode / 100) % 100;

        array[offset] = IntToBCD(rawSerial[YearSection]);
        array[offset + 1] = IntToBCD(rawSerial[WeekSection]);
        array[offset + 2] = IntToBCD(month);
        array[offset + 3] = IntToBCD(day);

    }

    /// <summary>
    /// <fill>Returns if the serial key equals to the other serial key.</fill>
    /// </summary>
    public bool Equals(SerialKey other)
    {
        // Equality is defined by the packed value alone, which GetHashCode also uses.
        if (other == null)
            return false;

        return (this.rawSerial.Data == other.rawSerial.Data);
    }

    /// <summary>
    /// <fill>This function override the built in equals to operator.</fill>
    /// </summary>
    public override bool Equals(Object obj)
    {
        if (obj == null)
            return false;

        return Equals(obj as SerialKey);
    }

    /// <summary>
    /// <fill>This function override the built in GetHashCode function.</fill>
    /// </summary>
    public override int GetHashCode()
    {
        return this.rawSerial.GetHashCode();
    }

    public void SetCode(int code, bool sevenDigit = false)
    {
        // With sevenDigit set, 9000 is added so the code is printed later in three-digit form: 123
        // is stored as 9123.
        rawSerial[DeviceCodeSection] = sevenDigit ? code + DEVICE_CODE_7_DIGIT_OFFSET : code;
    }

    /// <summary>
    /// <fill>This function simply convert the serial key to an intger.</fill>
    /// </summary>
    public int ToInt()
    {
        return rawSerial.Data;
    }

    /// <summary>
    /// <fill>This function converts a serialkey to a serial number string.</fill>
    /// </summary>
    /// <returns>The string format will be represented as L1820456754:2</returns>
    public string ToSerialNumberString()
    {
        var year = rawSerial[YearSection];
        var week = rawSerial[WeekSection];
        var deviceCode = rawSerial[DeviceCodeSection];
        var letter = ((SerialLetter)rawSerial[LetterSection]);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(letter);
        builder.Append(year.ToString("D2"));
        builder.Append(week.ToString("D2"));
        // Codes of 9000 or more print as three digits, so 9123 gives "123" and the 8-character
        // serial, for example "A1650123".
        builder.Append(deviceCode - DEVICE_CODE_7_DIGIT_OFFSET >= 0 ? (deviceCode - DEVICE_CODE_7_DIGIT_OFFSET).ToString("D3") : deviceCode.ToString("D4"));
        return builder.ToString();
    }

    /// <summary>
    /// <fill>This function overrides the calling of ToString function.</fill>
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // The sensor number is added after a colon, for example "A16501234:2", which the string
        // constructor reads back.
        return ToSerialNumberString() + ":" + rawSerial[SensorNumberSection];
    }

    /// <summary>
    /// <fill>This function converts a BCD byte to an actual decimal int.</fill>
    /// </summary>
    private static int BCDtoInt(byte value)
    {
        // Each nibble is one decimal digit: 0x16 gives 16.
        return ((value >> 4) * 10) + (value & 0x0F);
    }

    /// <summary>
    /// <fill>This function converts a decimal int to a BCD byte.</fill>
    /// </summary>
    private static byte IntToBCD(int value)
    {
        // Expects 0 to 99; for example 50 gives 0x50.
        return (byte)((value / 10 << 4) | (value % 10));
    }

    /// <summary>
    /// <fill>This function parses the array.</fill>
    /// </summary>
    private Exception ParseArray(byte[] array, int offset, SerialLetter letter, SensorNumber sensor)
    {
        if (array == null)
        {
            return new ArgumentNullException();
        }

        if (array.Length < offset + 4)
        {
            return new ArgumentOutOfRangeException("serialKey", "There is not enough bytes in the array, serial expects 4 bytes.");
        }

        // The year and week are checked before any field is written, so a rejected array leaves
        // the key unchanged.
        int year = BCDtoInt(array[offset]);
        if (!ValidateYear(year))
        {
            return new FormatException("Invalid Year in serial number, Expected : <=" + (2000 + YEAR_MAX_VALUE) + " , Resecived : " + (2000 + year));
        }

        int week = BCDtoInt(array[offset + 1]);
        if (!ValidateWeek(week))
        {
            return new FormatException("Invalid week in serial number : " + week);
        }

        // The two bytes form a four-digit decimal code: 0x12, 0x34 gives 1234. No 9000 offset is
        // added here.
        int deviceCode = BCDtoInt(array[offset + 2]) * 100 + BCDtoInt(array[offset + 3]);

        rawSerial[YearSection] = year;
        rawSerial[WeekSection] = week;
        rawSerial[DeviceCodeSection] = deviceCode;
        rawSerial[LetterSection] = (int)letter;
        rawSerial[SensorNumberSection] = (int)sensor;

        return null;
    }

    /// <summary>
    /// <fill>The function parse a serial key string and set the corresponding bit vector position.</fill>
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException" />
    /// <exception cref="FormatException" />
    /// <exception cref="OverflowException" />    
    private Exception ParseSerialString(string serial)
    {
        // The length is 8 with a three-digit device code and 9 with a four-digit one.
        if (serial.Length != 8 && serial.Length != SERIAL_KEY_LENGTH)
        {
            return new ArgumentOutOfRangeException("serial",
                "The length of the serial string is wrong. Expected : 8 or 9" +
                " , Received : " + serial.Length);
        }

        // Regex.Split returns the captured groups surrounded by empty strings. After the empty
        // strings are removed, a match leaves exactly 4 parts, while a mismatch leaves the whole
        // string as 1 part.
        var parts = Regex.Split(serial, @"^([a-zA-Z])([0-9]{2})([0-9]{2})([0-9]{3,4})$").Where(x => !string.IsNullOrEmpty(x)).ToArray();

        if (parts.Length != 4)
        {
            return new ArgumentOutOfRangeException("serial", "Unable to parse the serial number : " + serial);
        }

        if (Enum.TryParse<SerialLetter>(parts[0], out SerialLetter letter))
        {
            rawSerial[LetterSection] = (int)letter;
        }
        else
        {
            return new ArgumentOutOfRangeException("serial", "Unknown Letter : " + parts[0]);
        }

        int year = Convert.ToInt32(parts[1]);
        if (!ValidateYear(year))
        {
            return new ArgumentOutOfRangeException("serial",
                "Invalid Year in serial number, Expected : <=" + (2000 + YEAR_MAX_VALUE) + " , Resecived : " + (2000 + year));
        }

        int week = Convert.ToInt32(parts[2]);
        if (!ValidateWeek(week))
        {
            return new ArgumentOutOfRangeException("serial", "Invalid week in serial number : " + week);
        }

        int deviceCode = Convert.ToInt32(parts[3]);
        // A three-digit code is stored with 9000 added to mark the short form: "A1650123" stores
        // 9123.
        if (parts[3].Length == 3)
        {
            deviceCode += DEVICE_CODE_7_DIGIT_OFFSET;
        }

        // These fields are written only after every check has passed, although the letter was
        // already set above.
        rawSerial[YearSection] = year;
        rawSerial[WeekSection] = week;
        rawSerial[DeviceCodeSection] = deviceCode;

        return null;

    }

    /// <summary>
    /// <fill>This function validates the week in the serial key.</fill>
    /// </summary>
    private bool ValidateWeek(int week)
    {
        return !(week > WEEK_MAX_VALUE || week < MIN_WEEK_VALUE);
    }

    /// <summary>
    /// <fill>This function validates the year in the serial key.</fill>
    /// </summary>
    private bool ValidateYear(int year)
    {
        // Only the upper bound is checked here; two regex digits or one BCD byte cannot be
        // negative.
        return !(year > YEAR_MAX_VALUE);
    }
    private Exception VerifySerial()
    {
        // Only the letter is checked, since its 3-bit field can hold values that are not defined
        // in SerialLetter.
        if (!Enum.IsDefined(typeof(SerialLetter), (SerialLetter)rawSerial[LetterSection]))
        {
            return new ArgumentOutOfRangeException("Invalid Serial Letter " + rawSerial[LetterSection]);
        }
        return null;
    }
}
}
