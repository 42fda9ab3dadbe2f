using System;
using System.Windows.Data;
using System.IO;
using System.Xml;
using System.Windows.Documents;
using System.Windows.Markup;

namespace BoardClientLibrary
{
    public class FlowDocConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string flowDoccString = (string)value;

            if (String.IsNullOrEmpty(flowDoccString))
            {
                return null;
            }
            return new FlowDocument((Block)XamlReader.Load(new XmlTextReader(new StringReader(flowDoccString)) { DtdProcessing = DtdProcessing.Prohibit }));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
