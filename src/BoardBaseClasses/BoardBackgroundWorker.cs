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

        public event EventHandler<BoardWorkEventArgs<TArgument, TResult>> DoWork;
        public event EventHandler<BoardWorkEventArgs<TArgument, TResult>> RunWorkerCompleted;
        public event EventHandler<Exception> RunWorkerFailed;

        public bool WorkerSupportsCancellation { get; set; }

        /// <summary>
        /// True once the work was asked to stop.
        /// </summary>
        public bool CancellationPending { get; private set; }

        public void RunWorkerAsync()
        {
            var context = SynchronizationContext.Current;
            var args = new BoardWorkEventArgs<TArgument, TResult>();
            _thread = new Thread(() =>
            {
                try
                {
                    if (DoWork != null)
                    {
                        DoWork(this, args);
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
                Raise(context, () => { if (RunWorkerCompleted != null) RunWorkerCompleted(this, args); });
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

    /// <summary>
    /// The argument of the work of a BoardBackgroundWorker and the result it sets.
    /// </summary>
    public class BoardWorkEventArgs<TArgument, TResult> : EventArgs
    {
        public TArgument Argument { get; set; }
        public TResult Result { get; set; }
    }
}
