using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// Runs a list of tasks against one logger connection on a worker thread, showing each task's name and the
    /// progress of those that report it. DialogResult is true when every task succeeded. After a failure the
    /// remaining tasks are skipped except ClosePortTask, so the port is always released.
    /// </summary>
    public class CommunicationDialog : Window
    {
        private readonly List<Task> _tasks;
        private readonly LoggerBase _loggerBase;
        private readonly TextBlock _taskText = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
        private readonly ProgressBar _progress = new ProgressBar { Height = 16, Minimum = 0, Maximum = 100 };

        public CommunicationDialog(List<Task> tasks, LoggerBase loggerBase)
        {
            _tasks = tasks;
            _loggerBase = loggerBase;
            Title = Properties.Resources.AddInName;
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(_taskText);
            panel.Children.Add(_progress);
            Content = panel;
            Loaded += CommunicationDialog_Loaded;
        }

        private void CommunicationDialog_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.DoWork += (s, args) => args.Result = RunTasks(_tasks, _loggerBase, hwnd, worker);
            worker.ProgressChanged += (s, args) =>
            {
                if (args.UserState != null)
                {
                    _taskText.Text = (string)args.UserState;
                }
                _progress.Value = args.ProgressPercentage;
            };
            worker.RunWorkerCompleted += (s, args) => DialogResult = args.Error == null && (bool)args.Result;
            worker.RunWorkerAsync();
        }

        private static bool RunTasks(List<Task> tasks, LoggerBase loggerBase, IntPtr hwnd, BackgroundWorker worker)
        {
            bool succeeded = true;
            foreach (var task in tasks.Where(task => task != null))
            {
                if (!succeeded && !(task is ClosePortTask))
                {
                    continue;
                }
                worker.ReportProgress(0, task.Name);
                EventHandler progressChanged = (s, args) =>
                {
                    var dataReceived = args as DataReceivedEventArgs;
                    if (dataReceived != null)
                    {
                        worker.ReportProgress(Math.Max(0, Math.Min(100, dataReceived.Percentage)));
                    }
                };
                task.ProgressChanged += progressChanged;
                bool result = task.DoWork(loggerBase, hwnd);
                task.ProgressChanged -= progressChanged;
                succeeded = succeeded && (result || task is ClosePortTask);
            }
            return succeeded;
        }
    }
}
