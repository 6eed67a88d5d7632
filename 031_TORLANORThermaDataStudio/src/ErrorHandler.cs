/*
 * Reports exceptions by logging a summary through LoggerFactory and, unless it is suppressed,
 * showing it in a message box through forms. LogException first decides whether to show the
 * message, then builds text from the target site, message and stack trace, logs it, and shows it
 * only while showWarning is still true and forms is set. ShowWarning shows a given message the
 * same way. Both are static properties the host assigns, and while either is null its step is
 * skipped without error.
 */
using TORLANOR.ThermaDataStudio.Standard;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Text;

namespace TORLANOR.ThermaDataStudio
{
	public static class ErrorHandler
	{
		static ErrorHandler()
		{
			forms = null;
		}

		/// <summary>
		/// The getter is private, so only this class reads the factory, and each logged exception
		/// creates a logger named ErrorHandler.
		/// </summary>
		public static ILoggerFactory LoggerFactory { private get; set; }

		public static void LogException(Exception exception, bool showWarning, string errorLocation = "")
		{
			// A WebException whose stack trace names both HttpChannelFactory and
			// HttpChannelRequest is still logged but never shown.
			if (exception.GetType() == typeof(WebException) &&
				exception.StackTrace.Contains("HttpChannelFactory") &&
				exception.StackTrace.Contains("HttpChannelRequest"))
			{
				showWarning = false;
			}
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Exception of type " + exception.GetType().ToString());
			sb.AppendLine("    message: " + exception.Message);
			sb.AppendLine("    source:  " + exception.Source);
			sb.AppendLine("    target site:" + exception.TargetSite?.ToString());
			sb.AppendLine("    stack:   " + exception.StackTrace);

			if (exception.InnerException != null)
			{
				sb.AppendLine("    inner exception of type:   " + exception.InnerException.GetType().ToString());
				sb.AppendLine("        message: " + exception.InnerException.Message);
				sb.AppendLine("        source:  " + exception.InnerException.Source);
				sb.AppendLine("        target site:" + exception.TargetSite?.ToString());
				sb.AppendLine("        stack:   " + exception.InnerException.StackTrace);
			}

			string stringException = exception.TargetSite?.ToString() + EmbeddedStrings.SR___n + exception.Message + EmbeddedStrings.SR___space + exception.StackTrace;
			if (LoggerFactory != null)
			{
				ILogger logger = LoggerFactory.CreateLogger("ErrorHandler");
				logger.LogError(exception, stringException);
			}
			// not sure it's much use to us
			if (stringException.Contains("GetDpiAwarenessCompatibleNotificationWindow"))
			{
				showWarning = false;
			}
			if (showWarning && forms != null)
			{
				forms.ShowMessageBox(stringException, EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Exclamation);
			}
		}

		public static IFormFactory forms { get; set; }

		public static void ShowWarning(string message)
		{
			if (forms != null)
			{
				forms.ShowMessageBox(message, EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Exclamation);
			}
		}
	}
}
