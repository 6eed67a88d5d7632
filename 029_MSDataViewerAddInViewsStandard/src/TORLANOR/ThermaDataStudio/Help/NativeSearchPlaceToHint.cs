using System;

namespace TORLANOR.ThermaDataStudio.Help
{
    /// <summary>
    /// A search entry whose action is an event handler of the add-in; Execute calls it with
    /// this entry as sender and new arguments.
    /// </summary>
    public class NativeSearchPlaceToHint<T> : INativeSearchPlaceToHint where T : EventArgs, new()
    {
        private readonly EventHandler<T> actionToTakeOnExecute;

        public NativeSearchPlaceToHint(Guid extensionID, string displayLine1, string displayLine2, string[] stringsToMatch, EventHandler<T> actionToTakeOnExecute)
        {
            ExtensionID = extensionID;
            DisplayLine1 = displayLine1;
            DisplayLine2 = displayLine2;
            StringsToMatch = stringsToMatch;
            this.actionToTakeOnExecute = actionToTakeOnExecute;
        }

        public Guid ExtensionID { get; }

        public string DisplayLine1 { get; }

        public string DisplayLine2 { get; }

        public string[] StringsToMatch { get; }

        public void Execute()
        {
            actionToTakeOnExecute?.Invoke(this, new T());
        }
    }
}
