// Stands in for GemBox.Spreadsheet.MultipleBorders: which cell edges a border is set on.
using System;

namespace GemBox.Spreadsheet
{
    [Flags]
    public enum MultipleBorders
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Outside = Top | Bottom | Left | Right
    }
}
