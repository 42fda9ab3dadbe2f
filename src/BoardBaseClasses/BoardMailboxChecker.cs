using System;
using System.Threading;
using BoardSharedStructures;

namespace BoardBaseClasses
{
    /// <summary>
    /// Looks at the client's mailbox on the server every PollingDelay seconds while connected, and hands each message to the
    /// handler the client program gives it.
    /// </summary>
    public class BoardMailboxChecker
    {
        private static readonly BoardMailboxChecker _current = new BoardMailboxChecker();
        private BoardBackgroundWorker<object, object> _worker;

        private BoardMailboxChecker()
        {
            PollingDelay = 5;
        }

        public static BoardMailboxChecker Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Seconds between two looks at the mailbox.
        /// </summary>
        public int PollingDelay { get; set; }

        public void Start(Action<MailboxMessage> handleMessage)
        {
            Stop();
            var worker = new BoardBackgroundWorker<object, object>();
            worker.DoWork += delegate
            {
                while (!worker.CancellationPending)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(PollingDelay));
                    if (BoardContext.Current.IsConnected)
                    {
                        BoardServerInterface.BoardServerInterface.GetMessages().ForEach(message =>
                        {
                            try
                            {
                                handleMessage(message);
                            }
                            catch (BoardClientException)
                            {
                                // The handler refused this message only: the next ones are still handed to it.
                            }
                        });
                    }
                }
            };
            _worker = worker;
            worker.RunWorkerAsync();
        }

        public void Stop()
        {
            if (_worker != null)
            {
                _worker.AbortImmediately();
                _worker = null;
            }
        }
    }
}
