/*
 * Raises SelectionChangedByUser only for selection changes made after initialization while the
 * drop-down is open or right after Enter. Key handling sets the Enter flag, forwards F4 to the
 * main window, and opens the list on typed letters or digits.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;

namespace BoardClientLibrary
{
    public class PagerComboBox : ComboBox
    {
        /// <summary>
        /// One-shot flag: set by Enter while the list is open, cleared after every
        /// SelectionChanged.
        /// </summary>
        private bool m_SelectedPressingEnter = false;

        public event SelectionChangedEventHandler SelectionChangedByUser;

        public PagerComboBox()
            : base()
        {
            this.SelectionChanged += new SelectionChangedEventHandler(PagerComboBox_SelectionChanged);
        }

        void PagerComboBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        protected void RaiseSelectionChangedByUserEvent()
        {
            // The args carry no removed items and one null added item, so handlers must read
            // SelectedItem instead.
            if (SelectionChangedByUser != null)
                SelectionChangedByUser(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new object[0], new object[1]));
        }

        void PagerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // disable init event
            if (IsInitialized)
            {
                if (IsDropDownOpen || m_SelectedPressingEnter)
                {
                    if (SelectionChangedByUser != null)
                        SelectionChangedByUser(this, e);
                }
            }
            m_SelectedPressingEnter = false;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F4)
            {
                if (IsDropDownOpen)
                    IsDropDownOpen = false;

                // F4 is re-raised as KeyDown on the main window and marked handled, so the base
                // never toggles the list.
                KeyEventArgs keyEvent = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key) { RoutedEvent = Keyboard.KeyDownEvent, Source = this };
                Application.Current.MainWindow.RaiseEvent(keyEvent);
                e.Handled = true;
                return;
            }
            else
            if (e.Key == Key.Enter && IsDropDownOpen)
            {
                m_SelectedPressingEnter = true;
            }
            else
            if (!IsDropDownOpen && (e.Key >= Key.D0 && e.Key <= Key.Z))
            {
                // Key.D0 through Key.Z spans the digit and letter keys.
                IsDropDownOpen = true;
            }

            base.OnPreviewKeyDown(e);
        }
    }
}
