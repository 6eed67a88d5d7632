using System;

namespace TORLANOR.ThermaDataLogger.Support
{
	/////<summary>
	/////  The checksum received with a command response does not match the one calculated.
	/////</summary>
	public class CRCErrorException : Exception
	{
		public CRCErrorException(byte[] calculatedCRC) : base("CRC error, calculated " + BitConverter.ToString(calculatedCRC))
		{
			CalculatedCRC = calculatedCRC;
		}

		public byte[] CalculatedCRC { get; private set; }
	}
}
