/*
 * Clamps a value into a SpinEdit's MinValue to MaxValue range before assigning it. For example,
 * 150 with a MaxValue of 120 sets 120, and values inside the range are assigned unchanged.
 */
using DevExpress.XtraEditors;

namespace TORLANOR.DishTempBlue
{
    static class NumericUpDownExtensions
    {
        internal static void SetWithinBounds(this SpinEdit source, decimal value)
        {
            if (value < source.Properties.MinValue)
            {
                value = source.Properties.MinValue;
            }

            if (value > source.Properties.MaxValue)
            {
                value = source.Properties.MaxValue;
            }

            source.Value = value;
        }
    }
}
