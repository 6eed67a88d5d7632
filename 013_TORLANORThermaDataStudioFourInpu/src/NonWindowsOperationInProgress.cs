using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
  // Runs a communications state machine on a background worker and blocks the calling thread, while still
  // pumping Windows messages, until the operation has completed. It mimics a modal dialog so that calling code
  // that expects a form can use it.
  internal class NonWindowsOperationInProgress<T> : IDisposable, INotifyPropertyChanged where T : class
  {
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    // This field references the state machine code whose DoWork is run by the BackgroundWorker
    private readonly ICommsStateMachine<T> stateMachine;

    private T result;

    private bool completeCalled;

    private bool workFailed;

    /// <summary>
    /// Creates the operation for the given state machine
    /// </summary>
    /// <param name="StateMachine"></param>
    public NonWindowsOperationInProgress(ICommsStateMachine<T> StateMachine)
    {
      completeCalled = false;

      // If the caller expects something other than a parameter of the type shown
      // here
      if (StateMachine.returnType != typeof(T))
      {
        // Thrown when the state machine's declared return type is not exactly T. A derived type is
        // rejected too.
        throw new InvalidOperationException("T");
      }

      stateMachine = StateMachine;
    }

    /// <summary>
    /// INotifyPropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Getter setter for the value that will be returned to the calling thread.
    /// Only set after the state machine has completed successfully
    /// </summary>
    public T Result
    {
      get
      {
        return result;
      }
      set
      {
        // This is a reference comparison because T is a class, so assigning the same object raises
        // no notification.
        if (value == result) return;

        result = value;
        NotifyPropertyChanged();
      }
    }

    /// <summary>
    /// Launches the state machine that runs a sequence of operations to implement the communications request
    /// and waits until it has finished
    /// </summary>
    /// <returns>
    /// DialogResult.OK once the operation has completed, DialogResult.Cancel if an exception occurred
    /// </returns>
    public DialogResult ShowDialog()
    {
      try
      {
        // Using is used in .Net to apply the full rigour of resource cleanup to managed objects
        using (var bw = new BackgroundWorker())
        {
          bw.WorkerReportsProgress = true;

          bw.DoWork += stateMachine.DoWork;

          bw.RunWorkerCompleted += Bw_RunWorkerCompleted;

          // The state machine receives this object as its argument
          bw.RunWorkerAsync(this);

          // RunWorkerCompleted is delivered through this thread's message queue, so messages must
          // keep being pumped. The sleep stops the wait from spinning at full speed.
          while (bw.IsBusy)
          {
            Application.DoEvents();
            Thread.Sleep(10);
          }

          // Waits until the completed handler itself has run, so Result is settled before
          // returning.
          while (!completeCalled)
          {
            Application.DoEvents();
            Thread.Sleep(10);
          }

        bw.RunWorkerCompleted -= Bw_RunWorkerCompleted;

        // Important - you need to detach the event handlers after use if you don't want memory leaks
          bw.DoWork -= stateMachine.DoWork;

          return workFailed ? DialogResult.Cancel : DialogResult.OK;
        }
      }
      catch
      {
          // Any exception raised here reports Cancel. Exceptions thrown inside DoWork arrive in
          // e.Error instead.
          return DialogResult.Cancel;
      }
    }

    private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      workFailed = e.Cancelled || e.Error != null;
      completeCalled = true;
      // Result is set only for a run that was neither cancelled nor failed; otherwise it keeps its
      // previous value, which is null if it was never set. A result that is not a T also gives
      // null.
      if (e.Cancelled == false && e.Error == null)
      {
        Result = e.Result as T;
      }
    }

    public void Dispose()
    {
    }
  }
}
