/*
 * Declares an exception type with only a parameterless constructor and no added data.
 */
using System;

namespace TORLANOR.BluetoothLEProducts
{
	public class BluetoothLEProtocolNotSupportedException : Exception
	{
		public BluetoothLEProtocolNotSupportedException() : base()
		{

		}
	}
}
