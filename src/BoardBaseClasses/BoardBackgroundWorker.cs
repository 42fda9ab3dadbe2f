using System;
using System.Threading;

namespace BoardBaseClasses
{
    /// <summary>
    /// Runs work on a background thread. The completed and failed events are raised in the synchronization context (the
    /// user interface's, for a worker started there) that started the work, else on the worker's thread.
    /// </summary>
    public class BoardBackgroundWorker<TArgument, TResult>
    {
        private Thread _thread;

        public event EventHandler DoWork;
        public event EventHandler RunWorkerCompleted;
        public event EventHandler<Exception> RunWorkerFailed;

        public bool WorkerSupportsCancellation { get; set; }

        /// <summary>
        /// True once the work was asked to stop.
        /// </summary>
        public bool CancellationPending { get; private set; }

        public void RunWorkerAsync()
        {
            var context = SynchronizationContext.Current;
            _thread = new Thread(() =>
            {
                try
                {
                    if (DoWork != null)
                    {
                        DoWork(this, EventArgs.Empty);
                    }
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (Exception exception)
                {
                    Raise(context, () => { if (RunWorkerFailed != null) RunWorkerFailed(this, exception); });
                    return;
                }
                Raise(context, () => { if (RunWorkerCompleted != null) RunWorkerCompleted(this, EventArgs.Empty); });
            });
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Stops the work at once, without raising its events.
        /// </summary>
        public void AbortImmediately()
        {
            CancellationPending = true;
            if (_thread != null)
            {
                _thread.Abort();
            }
        }

        private static void Raise(SynchronizationContext context, System.Action raise)
        {
            if (context != null)
            {
                context.Post(state => raise(), null);
            }
            else
            {
                raise();
            }
        }
    }
}
