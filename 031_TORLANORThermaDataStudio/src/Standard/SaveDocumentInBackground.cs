/*
 * Saves documents one at a time on a single background thread: EnqueueForSave adds a request to a
 * concurrent queue, and the thread polls it and saves each document. After a non-autosave it
 * clears IsDirty, then raises DocumentSaveComplete with a null sender on that thread. A failed
 * save is only traced, so no completion event fires and IsDirty keeps its value.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public static class SaveDocumentInBackground
    {
        private static Thread _SaveThread;

        internal static event EventHandler<Controller.SaveDataArgs> DocumentSaveComplete;

        static SaveDocumentInBackground()
        {
            _SaveThread = new Thread(WorkThread);
            _SaveThread.IsBackground = true;
            _SaveThread.Name = "Document Save Thread";
            _SaveThread.Start();
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this queue exists
        /// before the worker thread starts even though it is declared later.
        /// </summary>
        private static ConcurrentQueue<Controller.SaveDataArgs> workQueue = new ConcurrentQueue<Controller.SaveDataArgs>();

        internal static void EnqueueForSave(Controller.SaveDataArgs a)
        {
            workQueue.Enqueue(a);
        }

        static void WorkThread()
        {
            while (true)
            {
                if (workQueue.TryDequeue(out Controller.SaveDataArgs a))
                {
                    //perform the save and notify when it's done
                    try
                    {
                        a.Document.Save(a.FileName, a.IsAutosave);
                        if (a.IsAutosave == false)
                        {
                            a.Document.IsDirty = false;
                        }
                        OnSaveDone(a);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError("Saving document to '{0}' failed: {1}", a.FileName, ex);
                    }
                }
                // Runs after every iteration, including one that saved, so queued requests drain
                // at most about ten per second.
                Thread.Sleep(100); //pause to prevent the box being maxed out unnecessarily
            }
        }

        private static void OnSaveDone(Controller.SaveDataArgs saveData)
        {
            DocumentSaveComplete?.Invoke(null, saveData);
        }
    }

}
