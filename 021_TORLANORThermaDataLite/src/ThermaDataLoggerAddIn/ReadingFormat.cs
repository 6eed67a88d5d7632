/*
 * Wraps a host reading-format object and passes its units through unchanged. It adds a date style
 * that the constructor reads once from the current user's registry. ConvertDateTime then orders
 * day, month and year by that style, joining them with the caller's separator.
 */
using DataViewerPipelineCommon.TimeServices;
using Microsoft.Win32;
using System;

namespace ThermaDataLoggerAddIn
{
    public class ReadingFormat
    {
        public static readonly decimal ErrorValue = -555.5m;

        private readonly MSDataSource.AddInViews.IMSReadingFormat m_hostReadingFormat;
        private DataViewerPipelineCommon.TimeServices.TimeChoices _timeFormat;

        #region Constructors

        public ReadingFormat(MSDataSource.AddInViews.IMSReadingFormat2 hostReadingFormat)
        {
            m_hostReadingFormat = hostReadingFormat;

            // CreateSubKey opens the key or creates it if it is absent.
            using (RegistryKey theKeyRoot = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio"))
            {
                if (theKeyRoot != null)
                {
                    // A missing TimeFormat value falls back to 1; the stored value is unboxed
                    // straight to the enum, so it must be a 32-bit integer.
                    _timeFormat = (DataViewerPipelineCommon.TimeServices.TimeChoices)theKeyRoot.GetValue("TimeFormat", (object)1);
                }
            }
        }

        #endregion Constructors

        #region IReadingFormat Members

        public string Units
        {
            get { return m_hostReadingFormat.Units; }
        }

        public MSDataSource.AddInViews.UnitsType UnitsAsEnum
        {
            get { return m_hostReadingFormat.UnitsAsEnum; }
        }

        public DataViewerPipelineCommon.TimeServices.TimeChoices TimeFormat
        {
            get { return _timeFormat; }
        }

        public string ConvertDateTime(DateTime value, string separator)
        {
            // With separator "-", uk gives dd-MM-yyyy, us MM-dd-yyyy and iso yyyy-MM-dd; a "/"
            // separator is read as the culture's date separator.
            switch (_timeFormat)
            {
                case DataViewerPipelineCommon.TimeServices.TimeChoices.uk:
                    return value.ToString("dd" + separator + "MM" + separator + "yyyy");

                case DataViewerPipelineCommon.TimeServices.TimeChoices.us:
                    return value.ToString("MM" + separator + "dd" + separator + "yyyy");

                case DataViewerPipelineCommon.TimeServices.TimeChoices.iso:
                    return value.ToString("yyyy" + separator + "MM" + separator + "dd");

                // Any other value, such as an unknown registry number, yields an empty string
                // instead of throwing.
                default:
                    return string.Empty;
            }
        }

        #endregion IReadingFormat Members
    }
}
