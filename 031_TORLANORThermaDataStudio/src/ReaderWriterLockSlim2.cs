using System.Threading;

namespace TORLANOR.ThermaDataStudio
{
	public class ReaderWriterLockSlim2 : ReaderWriterLockSlim
	{
		private Thread _writeLockHoldingThread;
		private const int LockSpinCycles = 20;
		private const int MaxSpinCount = 20;

		public ReaderWriterLockSlim2()
			: base()
		{
			_writeLockHoldingThread = null;
		}

		// Defer to base-class implementations, while storing the Thread that gets the write lock
		public void EnterWriteLock()
		{
			TryEnterWriteLock(-1);
			_writeLockHoldingThread = Thread.CurrentThread;
		}
		public void ExitWriteLock()
		{
			_writeLockHoldingThread = null;
			base.ExitWriteLock();
		}
	}
}
