/*
 * Runs queued callbacks one at a time on thread-pool threads, in the order they were queued. Each
 * item carries the ExecutionContext captured when it was queued. A single pool worker is started
 * only when none is queued or running, and it drains the queue under a lock.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    class WorkItem
    {
        public WaitCallback Callback;
        public Object State;
        public ExecutionContext Context;
        /// <summary>
        /// Static, so one delegate serves every item; it receives the WorkItem as state and calls
        /// its callback inside the restored context.
        /// </summary>
        private static ContextCallback _contextCallback = (s) =>
        {
            WorkItem item = (WorkItem)s;
            item.Callback(item.State);
        };

        public void Execute()
        {
            // Capture returns null when context flow was suppressed, and the callback then runs
            // directly.
            if (Context != null)
                ExecutionContext.Run(Context, _contextCallback, this);
            else
                Callback(State);
        }
    }
    public class FifoExecution
    {
        public void QueueUserWorkItem(WaitCallback callback, Object state)
        {
            // Package up the caller's state
            WorkItem item = new WorkItem
            {
                Callback = callback,
                State = state,
                Context = ExecutionContext.Capture()
            };

            // Add it to the queue
            lock (_workItems)
            {
                _workItems.Enqueue(item);

                // If the worker delegate is not active, activate it now
                if (!_delegateQueuedOrRunning)
                {
                    _delegateQueuedOrRunning = true;
                    // The worker itself needs no captured context because each item brings its
                    // own.
                    ThreadPool.UnsafeQueueUserWorkItem(
                        new WaitCallback(ProcessQueuedItems), null);
                }
            }
        }

        private Queue<WorkItem> _workItems = new Queue<WorkItem>();
        private Boolean _delegateQueuedOrRunning = false;

        private void ProcessQueuedItems(Object ignored)
        {
            // Process the queue's items
            while (true)
            {
                // Get the next item in the queue
                WorkItem item;
                lock (_workItems)
                {
                    // Clearing the flag in the same lock as the enqueue check means a concurrently
                    // added item is either dequeued here or starts a new worker.
                    if (_workItems.Count == 0)
                    {
                        _delegateQueuedOrRunning = false;
                        break; // Go home
                    }
                    // Remove the item from the queue
                    item = _workItems.Dequeue();
                }
                try
                {
                    item.Execute();
                }
                catch
                {
                    // A replacement worker is queued before rethrowing so the remaining items
                    // still run; the flag stays true because that worker now owns the queue.
                    ThreadPool.UnsafeQueueUserWorkItem(
                        new WaitCallback(ProcessQueuedItems), null);
                    throw;
                }
            }
        }
    }
}
