// Stand-in for Actipro's ActiproSoftware.Windows.Controls.Ribbon.Controls: the ribbon Button and ExecuteRoutedEventArgs.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>
    /// The arguments of a ribbon control's Click.
    /// </summary>
    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    /// <summary>
    /// A ribbon button: shows its Label and raises Click when the left mouse button is released over it.
    /// </summary>
    public class Button : ContentControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(Button),
                new FrameworkPropertyMetadata(null, (d, e) => ((Button)d).Content = e.NewValue));

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(EventHandler<ExecuteRoutedEventArgs>), typeof(Button));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public event EventHandler<ExecuteRoutedEventArgs> Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            RaiseEvent(new ExecuteRoutedEventArgs(ClickEvent, this));
        }
    }
}
