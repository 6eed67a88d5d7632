using System;

namespace DataViewerPipelineCommon
{
    /// <summary>
    /// A DateTimeOffset as the data sources hand it to LogAdditionalInformation; it stands
    /// wherever a DateTimeOffset is taken.
    /// </summary>
    public class XMLSerializableDateTimeOffset
    {
        public XMLSerializableDateTimeOffset(DateTimeOffset value)
        {
            Value = value;
        }

        public DateTimeOffset Value { get; }

        public static implicit operator DateTimeOffset(XMLSerializableDateTimeOffset value)
        {
            return value.Value;
        }
    }
}
