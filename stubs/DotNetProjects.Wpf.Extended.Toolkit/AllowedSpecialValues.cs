// Stand-in for Xceed.Wpf.Toolkit.AllowedSpecialValues (not served): 017 only names the type.
using System;

namespace Xceed.Wpf.Toolkit
{
    [Flags]
    public enum AllowedSpecialValues
    {
        None = 0,
        NaN = 1,
        PositiveInfinity = 2,
        NegativeInfinity = 4,
        AnyInfinity = PositiveInfinity | NegativeInfinity,
        Any = NaN | AnyInfinity
    }
}
