namespace TORLANOR.ThermaDataLite.Comms_State_Machines
{
    using System;
    using Controls;
    using System.ComponentModel;

    /// <summary>There is no state information needed. I've tried to keep this class small so that
    /// if we find a good way of integrating something like Stateless into our asynchronous comms,
    /// there will be less to change.</summary>
    internal class FactoryResetSupportObject : ICommsStateMachine, IDisposable
    {
        private BackgroundWorker bw;
        private readonly ConnectedMK1Logger cl;

        public FactoryResetSupportObject(ConnectedMK1Logger cl)
        {
            this.cl = cl;
        }

        /// <summary>
        /// The sender must be a BackgroundWorker with WorkerReportsProgress set, or ReportProgress
        /// below throws.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = (sender as BackgroundWorker);
            try
            {
                this.cl.Open();
                this.cl.RequestFactoryReset();
            }
            finally
            {
                // The logger is disposed even when Open or the reset throws.
                this.cl.Dispose();
            }

            // This line runs only on success. An exception skips the result and progress, and the
            // worker reports it as an error.
            e.Result = true;
            bw.ReportProgress(100);
        }

        public string OverrideTitleAs
        {
            get { return "Factory resetting " + cl.DisplayName; }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
