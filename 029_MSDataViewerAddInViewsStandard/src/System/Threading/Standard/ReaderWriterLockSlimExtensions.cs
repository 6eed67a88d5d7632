using System;
using System.Threading;

namespace System.Threading.Standard
{
  #region

  /// <summary>
  /// Extensions to the ReaderWriterLockSlim Class
  /// </summary>
  public static class ReaderWriterLockSlimExtensions
  {
    /// <summary>
    /// Acquires the read lock.
    /// </summary>
    /// <param name="value">The value.</param>
        /// <returns> The lock</returns>
    /// <exception cref="System.OperationCanceledException">Can't acquire read lock</exception>
    public static ReaderWriterLockSlimReadLock AcquireReadLock( this ReaderWriterLockSlim value )
    {
      if ( value == null )
      {
        throw new ArgumentNullException( "value" );
      }

      // A thread that already holds the write lock may still enter the read lock only if the lock
      // allows recursion. The one-millisecond pause does not wait for another thread's write lock
      // to be released.
      if ( value.IsWriteLockHeld )
      {
        Thread.Sleep( 1 );
      }

      // A timeout of -1 waits indefinitely, so the exception below is reached only if
      // TryEnterReadLock returns false anyway.
      if ( value.TryEnterReadLock( -1 ) )
      {
        // The caller must dispose the returned object exactly once, normally through a using
        // block, to exit the read lock.
        return new ReaderWriterLockSlimReadLock( value );
      }

      throw new OperationCanceledException( "Can't acquire read lock" );
    }

    /// <summary>
    /// Acquires the write lock if not held.
    /// </summary>
    /// <param name="value">The value.</param>
        /// <returns> The lock</returns>
    public static ReaderWriterLockSlimWriteLock AcquireWriteLockIfNotHeld( this ReaderWriterLockSlim value )
    {
      if ( value == null )
      {
        throw new ArgumentNullException( "value" );
      }

      // Returns null when the calling thread already holds the write lock, so callers must accept
      // a null result. Disposing null in a using block does nothing, which leaves the outer write
      // lock held.
      if ( !value.IsWriteLockHeld )
      {
        return AcquireWriteLock( value );
      }
      return null;
    }

    /// <summary>
    /// Acquires the write lock.
    /// </summary>
    /// <param name="value">The value.</param>
        /// <returns> The lock</returns>
    /// <exception cref="System.OperationCanceledException">Can't acquire write lock</exception>
    public static ReaderWriterLockSlimWriteLock AcquireWriteLock( this ReaderWriterLockSlim value )
    {
      if ( value == null )
      {
        throw new ArgumentNullException( "value" );
      }

      // Up to 1000 passes of about 10 ms each, so roughly 10 seconds before giving up.
      long counter = 1000;
      // IsWriteLockHeld only reports the calling thread. This loop therefore waits only while this
      // same thread holds the write lock, and another thread's lock does not hold it here.
      while ( value.IsWriteLockHeld )
      {
        Thread.Sleep( 10 ); //give any currently running write lock a chance to get through.

        counter--;
        if ( counter < 1 )
        {
          // Returns null rather than throwing, so callers must check for null before relying on
          // the lock.
          return null; //a lock has been held for 10 seconds.
        }
      }

      // Waits without a timeout once the loop has exited.
      if ( value.TryEnterWriteLock( -1 ) )
      {
        return new ReaderWriterLockSlimWriteLock( value );
      }

      throw new OperationCanceledException( "Can't acquire write lock" );
    }
  }

  /// <summary>
  /// Read Lock
  /// </summary>
    public sealed class ReaderWriterLockSlimReadLock : IDisposable
  {
    private ReaderWriterLockSlim readerLock;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReaderWriterLockSlimReadLock" /> class.
    /// </summary>
    /// <param name="locker">The locker.</param>
    public ReaderWriterLockSlimReadLock( ReaderWriterLockSlim locker )
    {
      readerLock = locker;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Must run on the thread that entered the lock. A second Dispose call throws, because the
      // read lock is no longer held.
      readerLock.ExitReadLock();
    }
  }

  /// <summary>
  /// Write Lock
  /// </summary>
    public sealed class ReaderWriterLockSlimWriteLock : IDisposable
  {
    private ReaderWriterLockSlim writerLock;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReaderWriterLockSlimWriteLock" /> class.
    /// </summary>
    /// <param name="locker">The locker.</param>
    public ReaderWriterLockSlimWriteLock( ReaderWriterLockSlim locker )
    {
      writerLock = locker;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Must run on the thread that entered the write lock. A second Dispose call throws.
      writerLock.ExitWriteLock();
    }
  }

  #endregion
}
