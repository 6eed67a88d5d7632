/*
 * Returns the caller's source line number and file path, which the compiler fills in at each call
 * site through the caller-info attributes.
 */
using System;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal static class TraceHelpers
    {
        public static Int32 Line([CallerLineNumber] Int32 lineNumber = 0)
        {
            return lineNumber;
        }

        public static String File([CallerFilePath] String fileName = "")
        {
            return fileName;
        }
    }
}
