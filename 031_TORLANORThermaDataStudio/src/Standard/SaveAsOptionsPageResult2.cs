/*
 * Extends the save-dialog result with whether the user cancelled and the number of the selected
 * file filter.
 */
namespace TORLANOR.ThermaDataStudio.Standard
{
    public class SaveAsOptionsPageResult2 : TORLANOR.ThermaDataStudio.Extension.Interfaces.SaveAsOptionsPageResult
    {
        public SaveAsOptionsPageResult2(string fn) : base(fn)
        {
        }

        public bool UserCancelled;
        public int SelectedFilter;
    }
}
