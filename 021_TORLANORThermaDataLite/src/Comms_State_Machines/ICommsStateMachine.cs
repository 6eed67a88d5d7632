namespace TORLANOR.ThermaDataLite.Comms_State_Machines
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// One exchange with a logger, run by USBOperationProgress: DoWork is the DoWork handler of a
    /// BackgroundWorker that reports progress and supports cancellation, and puts its outcome in
    /// e.Result.
    /// </summary>
    internal interface ICommsStateMachine : IDisposable
    {
        void DoWork(object sender, DoWorkEventArgs e);

        /// <summary>The title shown while the exchange runs.</summary>
        string OverrideTitleAs { get; }
    }
}
