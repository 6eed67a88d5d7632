// Stand-in for SciChart's SciChart.Charting.Common.Helpers.ActionCommand (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System;
using System.Windows.Input;

namespace SciChart.Charting.Common.Helpers
{
    public class ActionCommand : ICommand
    {
        private readonly Action action;

        public ActionCommand(Action action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => action();
    }
}
