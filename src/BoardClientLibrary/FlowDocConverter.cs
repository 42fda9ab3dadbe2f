/*
 * Turns a string of serialized annotation content into a FlowDocument for one-way binding; an
 * empty input yields null, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Documents;

namespace BoardClientLibrary
{
    public class FlowDocConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string flowDocString = (string)value;

            if (String.IsNullOrEmpty(flowDocString))
            {
                return null;
            }
            // LoadAnnotation's result must be a Block, because any other root type makes this cast
            // throw.
            return new FlowDocument((Block)ReportingUtilities.LoadAnnotation(flowDocString));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
