/*
 * A placeholder logger-settings entry that shows as "<new>" and rejects every registry read,
 * registry write and validating-type call.
 */
using System;

using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	internal class LoggerSettingsNewEntry : LoggerSettingsRegistryWrapper, ILoggerSettings, ISerializeForRegistry
	{
		#region Constructors

		public LoggerSettingsNewEntry()
		{
		}


		#endregion 


		#region ILoggerSettings Members - public properties

		/// <summary>
		/// Returns the same "&lt;new&gt;" text as ToString, so the entry reads alike through either
		/// member.
		/// </summary>
		public string InstrumentName
		{
			get
			{
				return "<new>";
			}
		}

		#endregion


		#region ILoggerSettings Members - public methods

		/// <summary>
		/// Throws NotSupportedException, as Serialize and SetValidatingType also do, so callers
		/// must skip this entry before persisting or validating settings.
		/// </summary>
		public void Restore(RegistryKey source)
		{
			throw new NotSupportedException();
		}

		public void Serialize(RegistryKey destination)
		{
			throw new NotSupportedException();
		}

		public void SetValidatingType(ILoggerType instrumentType)
		{
			throw new NotSupportedException();
		}

		public override string ToString()
		{
			return "<new>";
		}
		#endregion
	}
}
