using System;
using System.Windows;

namespace BoardUILibrary
{
    public partial class DialogCloseEventArgs : EventArgs
    {
        public System.Windows.Controls.Button ClickedClosingButton { get; set; }
        public object DialogContent { get; set; }

        public DialogCloseEventArgs(System.Windows.Controls.Button clickedClosingButton, object dialogContent)
        {
            ClickedClosingButton = clickedClosingButton;
            DialogContent = dialogContent;
        }
    }

    public class DialogClosedEventManager : WeakEventManager
    {
        /// <summary>
        /// Adds the specified listener to the WindowClosed event for the specified source.
        /// </summary>
        /// <param name="source">The source on which to listen for the event.</param>
        /// <param name="listener">The listener to add.</param>
        public static void AddListener(BoardModalWindow source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Removes the specified listener from the WindowClosed event for the specified source.
        /// </summary>
        /// <param name="source">The source on which to listen for the event.</param>
        /// <param name="listener">The listener to remove.</param>
        public static void RemoveListener(BoardModalWindow source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Start listening for the event.
        /// </summary>
        /// <param name="source">The source on which to listen for the event.</param>
        protected override void StartListening(object source)
        {
            ((BoardModalWindow)source).WindowClosed += new DialogClosing(DialogClosedEventManager_WindowClosed);
        }

        /// <summary>
        /// Stop listening for the event.
        /// </summary>
        /// <param name="source">The source on which to listen for the event.</param>
        protected override void StopListening(object source)
        {
            ((BoardModalWindow)source).WindowClosed -= new DialogClosing(DialogClosedEventManager_WindowClosed);
        }

        /// <summary>
        /// Handles the event being listened for and forwards it to all the listeners.
        /// </summary>
        private void DialogClosedEventManager_WindowClosed(object sender, DialogCloseEventArgs args)
        {
            this.DeliverEvent(sender, args);
        }

        /// <summary>
        /// Gets the DialogClosedEventManager for the current thread.
        /// </summary>
        private static DialogClosedEventManager CurrentManager
        {
            get
            {
                Type manager = typeof(DialogClosedEventManager);
                DialogClosedEventManager currentManager = (DialogClosedEventManager)WeakEventManager.GetCurrentManager(manager);

                if (currentManager == null)
                {
                    currentManager = new DialogClosedEventManager();
                    WeakEventManager.SetCurrentManager(manager, currentManager);
                }
                return currentManager;
            }
        }
    }
}
