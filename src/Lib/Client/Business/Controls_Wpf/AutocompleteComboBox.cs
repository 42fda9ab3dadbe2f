/*
 * A combo box that turns typing into a delayed, case-insensitive filter of its items. Navigation
 * and modifier keys keep normal combo box handling. Other keys skip it and start a background
 * worker that waits until typing pauses. On completion the worker opens the popup, clears the
 * selection without losing the typed text, and filters the items. The constructor forces the box
 * to be editable and uses a PropertyChangeNotifier to reject any later attempt to turn built-in
 * text search back on.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace BoardClientLibrary
{
    public class AutocompleteComboBox : PagerComboBox
    {
        /// <summary>
        /// Quiet period in milliseconds: the filter runs only after 400 ms pass with no filtering
        /// key released.
        /// </summary>
        const int REMOTE_SEARCH_DELAY = 400;
        /// <summary>
        /// Set on the UI thread by each filtering key release and cleared by the worker thread, so
        /// the worker keeps sleeping while typing goes on.
        /// </summary>
        bool textChanged = false;
        BackgroundWorker delaySearchWorker = null;
        TextBox textBox = null;
        Popup popup = null;
        /// <summary>
        /// Keeps the selection that filtering is about to clear, so it is still available
        /// afterwards.
        /// </summary>
        public Object LastSelectedItem = null;
        #region Eventi e Handler
        RoutedEventHandler gotFocus = null;
        private static EventHandler CurrentItemUpdateRequired = null;
        #endregion
        public AutocompleteComboBox()
            : base()
        {
            this.Style = null;
            IsEditable = true;
            IsTextSearchEnabled = false;

            // Watches this control's own IsTextSearchEnabled; because the handler throws when the
            // value becomes true, the false set just above stays fixed.
            PropertyChangeNotifier notifier = new PropertyChangeNotifier(this, "IsTextSearchEnabled");
            notifier.ValueChanged += (sender, args) =>
            {
                if (this.IsTextSearchEnabled)
                {
                    throw new Exception(BoardUtilities.Globalization.Localize.Me("Not allowed to change this property"));
                }

            };

            Loaded += new RoutedEventHandler(AutocompleteComboBox_Loaded);
        }

        void AutocompleteComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself so Update runs on the first load only.
            Loaded -= new RoutedEventHandler(AutocompleteComboBox_Loaded);
            Update();
        }

        public void Update()
        {
            if (IsLoaded && IsEditable)
            {
                // Template parts exist only once the template is applied, so these lookups are
                // done after loading and can be redone lazily by the worker's completion handler.
                textBox = Template.FindName("PART_EditableTextBox", this) as TextBox;
                popup = Template.FindName("PART_Popup", this) as Popup;
                if (textBox != null) textBox.TextChanged += (sender, args) =>

                {
                    // Emptying the text clears the selection, so a blank box never keeps showing
                    // an old selected item.
                    if (textBox.Text.Length == 0)
                    {
                        SelectedItem = null;
                        RaiseSelectionChangedByUserEvent();
                    }
                } ;
            }
        }

        public void InvalidateTextBox()
        {
            // With these cleared, the next completed search calls Update to look the template
            // parts up again.
            textBox = null;
            popup = null;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return base.GetContainerForItemOverride();
        }

        /// <summary>
        /// Left empty so the base combo box's key handling never runs here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {

        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Only navigation and modifier keys reach the base handler; typed characters bypass
            // it.
            if (!GoOn(e))
                base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            // Each filtering key release marks the text as changed and starts the worker only if
            // it is idle, so a burst of typing gives one search. Example: keys at 0 ms and 300 ms;
            // the worker wakes at 400, sees the flag set again, sleeps to 800 and completes then.
            if (GoOn(e))
            {
                if (delaySearchWorker == null)
                {
                    delaySearchWorker = new BackgroundWorker();
                    delaySearchWorker.DoWork += (sender, args) =>
                    {
                        do
                        {
                            textChanged = false;
                            Thread.Sleep(REMOTE_SEARCH_DELAY);
                        } while (textChanged);
                    } ;
                    delaySearchWorker.RunWorkerCompleted += (sender, args) =>
                    {
                        // Runs on the UI thread that started the worker; if the template parts are
                        // still unknown it retries Update and gives up silently if they are
                        // missing.
                        if (textBox == null) { Update(); if (textBox == null) { return; } };
                        if ((!popup.IsOpen) && (!string.IsNullOrEmpty(textBox.Text)))
                            popup.IsOpen = true;
                        if (SelectedItem != null)
                            LastSelectedItem = SelectedItem;

                        // Clearing SelectedItem would change Text, so the typed text is saved and
                        // written back, and the caret is moved to its end.
                        string text = Text;
                        SelectedItem = null;
                        Text = text;
                        textBox.Select(textBox.Text.Length, 0);
                        Filter(textBox.Text);
                    } ;
                }
                textChanged = true;
                if (!delaySearchWorker.IsBusy)
                    delaySearchWorker.RunWorkerAsync();
            }
            else
                base.OnPreviewKeyUp(e);
        }

        /// <summary>
        /// Matches items whose ToString contains the typed text in any letter case, e.g. typing
        /// "bo" keeps an item shown as "Board".
        /// </summary>
        protected virtual void Filter(string filterText)
        {
            // If you wish case-sensitive comparison, use a.Contains() instead of a.ToUpper().Contains()
            Items.Filter += a => a.ToString().ToUpper().Contains(filterText.ToUpper());
        }

        public void ResetSelection()
        {
            // Expects Update to have found the text box already.
            textBox.Text = null;
            SelectedItem = null;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
        }

        private bool GoOn(KeyEventArgs e)
        {
            // With Alt held the real key is in SystemKey, so Alt combinations are judged by that
            // key.
            switch (e.Key == Key.System ? e.SystemKey : e.Key)
            {
                case Key.Tab:
                case Key.Return:
                case Key.Escape:
                case Key.Prior:
                case Key.Next:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.F4:
                case Key.Oem5:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    // False means the key does not filter and is handled as a normal combo box
                    // key.
                    return false;

            }
            return true;

        }
    }

    /// <summary>
    /// Raises ValueChanged whenever a property of another object changes, by binding its own Value
    /// one way to that property.
    /// </summary>
    public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object),
                typeof(PropertyChangeNotifier), new FrameworkPropertyMetadata((object)null, OnPropertyChanged));

        private WeakReference _propertySource;

        public PropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
        {
            if (propertySource == null) throw new ArgumentNullException(BoardUtilities.Globalization.Localize.Me("propertySource"));
            if (property == null) throw new ArgumentNullException(BoardUtilities.Globalization.Localize.Me("property"));

            // Only a weak reference is kept, so the notifier does not hold the watched object
            // alive by itself.
            _propertySource = new WeakReference(propertySource);

            Binding binding = new Binding();
            binding.Path = property;
            binding.Mode = BindingMode.OneWay;
            binding.Source = propertySource;

            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        public DependencyObject PropertySource
        {
            get
            {
                try
                {
                    // Returns null once the watched object has been collected.
                    return _propertySource.IsAlive ? _propertySource.Target as DependencyObject : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangeNotifier p = (PropertyChangeNotifier)d;
            // Fires for every value the binding pushes, including the first one when the binding
            // is set.
            if (p.ValueChanged != null)
                p.ValueChanged(p, EventArgs.Empty);
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Returns/sets the value of the property")]
        [System.ComponentModel.Bindable(true)]

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public event EventHandler ValueChanged;
        public void Dispose()
        {
            // Removing the binding stops further ValueChanged events.
            BindingOperations.ClearBinding(this, ValueProperty);
        }
    }
}
