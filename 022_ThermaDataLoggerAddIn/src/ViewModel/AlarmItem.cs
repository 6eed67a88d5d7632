namespace ThermaDataLoggerAddIn.ViewModel
{
    /// <summary>
    /// One entry of an alarm limit list: the limit and the text the list shows for it.
    /// </summary>
    public class AlarmItem
    {
        public AlarmItem(ThermaDataLoggerTemperature value, string text)
        {
            Value = value;
            Text = text;
        }

        public ThermaDataLoggerTemperature Value { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// A chosen list entry stands for its limit.
        /// </summary>
        public static implicit operator ThermaDataLoggerTemperature(AlarmItem item)
        {
            return item == null ? null : item.Value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
