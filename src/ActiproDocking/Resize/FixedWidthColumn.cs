using System;
using System.Windows;
using System.Windows.Controls;

namespace BoardClientLibrary
{
    /// <summary>
    /// Represents a column in GridView that can not be resized by the user in the UI
    /// </summary>
    public class FixedWidthColumn : GridViewColumn
    {
        public static readonly DependencyProperty FixedWidthProperty;

        static FixedWidthColumn()
        {
            FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(Double), typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(Double.NaN,
                    new PropertyChangedCallback(OnFixedWidthChanged)));

            WidthProperty.OverrideMetadata(typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(null,
                    new CoerceValueCallback(OnCoerceWidth)));
        }

        private static object OnCoerceWidth(DependencyObject o, object baseValue)
        {
            FixedWidthColumn column = o as FixedWidthColumn;
            if (column != null)
                return column.FixedWidth;

            return 0.0;
        }

        /// <summary>
        /// Gets or sets a value that indicates the width of the column cell, measuring in device independent (1/96th inch) pixels.
        /// </summary>
        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        private static void OnFixedWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            FixedWidthColumn column = o as FixedWidthColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }
    }
}
