using System;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger
{
	/// <summary>
	/// Fixed capabilities and limits of one logger model; FactorySettings gives its defaults as
	/// read-only ILoggerSettings.
	/// </summary>
	public interface ILoggerType
	{
		/// <summary>
		///     Gets the barcode.
		/// </summary>
		string Barcode { get; }

		bool CanRecoverFromPowerOutage { get; }

        /// <summary>
		///     Gets the factory settings.
		/// </summary>
		ILoggerSettings FactorySettings { get; }

		bool HasSeparateTransmissionInterval { get; }

		/// <summary>
		///     Gets the image of instrument.
		/// </summary>
		byte[] ImageOfInstrument { get; }

		bool IncludesInstrumentName { get; }
		/// <summary>
		/// With minimum 1 and maximum 16, instrument names of 1 to 16 characters fall within range.
		/// </summary>
		int InstrumentNameMaximumLength { get; }
		int InstrumentNameMinimumLength { get; }

        /// <summary>
        ///     Gets the maximum interval between readings.
        /// </summary>
        TimeSpan MaximumReadingInterval { get; }

		TimeSpan MaximumStartDelayAfterButtonPushed { get; }
		TimeSpan MaximumTransmissionInterval { get; }

		/// <summary>
		///     Gets the minimum interval between readings.
		/// </summary>
		TimeSpan MinimumReadingInterval { get; }

		TimeSpan MinimumStartDelayAfterButtonPushed { get; }
		TimeSpan MinimumTransmissionInterval { get; }

		/// <summary>
		///     Gets the model code.
		/// </summary>
		string ModelCode { get; }

		string ModelDescription { get; }

		/// <summary>
		///     Gets the model.
		/// </summary>
		string ModelTitle { get; }

		int NumberOfReadingsInMemory { get; }
		/// <summary>
		/// Separate from SensorInformation; nothing here ties that array's length to this count.
		/// </summary>
		int NumberOfSensors { get; }
		bool ProvidesBatteryInformation { get; }
		bool ProvidesRSSIInformation { get; }
		ILoggerTypeSensorInformation[] SensorInformation { get; }
		SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer { get; }

		/// <summary>
		///     Gets a value indicating whether [supports multiple logs].
		/// </summary>
		bool SupportsMultipleLogs { get; }

		/// <summary>
		/// Threshold start flags are per direction only, while StartModeEnum has a below and an
		/// above member for each of eight sensors.
		/// </summary>
		bool SupportsStartAtSpecificTime { get; }
		bool SupportsStartBySoftware { get; }
		bool SupportsStartOnButton { get; }
		bool SupportsStartWhenGoesAboveTemperature { get; }
		bool SupportsStartWhenGoesBelowTemperature { get; }
		bool SupportsStartWithDelayAfterButtonPushed { get; }

		/// <summary>
		///     Gets a value indicating whether [supports stop at number of readings].
		/// </summary>
		bool SupportsStopAtNumberOfReadings { get; }

		/// <summary>
		/// Stop flags follow the same split: per direction here, per sensor in StopModeEnum.
		/// </summary>
		bool SupportsStopAtTime { get; }
		bool SupportsStopByButton { get; }
		bool SupportsStopWhenFull { get; }
		bool SupportsStopWhenGoesAboveTemperature { get; }
		bool SupportsStopWhenGoesBelowTemperature { get; }

		/// <summary>
		/// Takes no argument, so it validates state held by the implementation, not a value passed
		/// in.
		/// </summary>
		ValidationError ValidateName();
	}
}
