namespace CommsSupport.Properties
{
	/////<summary>
	/////  The comms strings are held by the add-in's resources (ThermaDataLoggerAddIn.Properties.Resources, built in this
	/////  assembly); two of them are named differently there.
	/////</summary>
	internal class Resources : ThermaDataLoggerAddIn.Properties.Resources
	{
		internal static string Failed
		{
			get { return Failed1; }
		}

		internal static string TORLANOR_ThermaDataLoggerMKIICommsSupportSendCommand2
		{
			get { return MKIICommsSupportSendCommand2; }
		}
	}
}
