using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;

namespace BoardUtilities
{
    /// <summary>
    /// Repairs the XAML of a screen that cannot be read.
    /// </summary>
    public static class XAMLFixer
    {
        private const int MaxRemovedElements = 100;

        /// <summary>
        /// Reads the XAML once the characters that XML does not allow are taken out; null when it still cannot be read.
        /// </summary>
        public static object RepairV2(string xaml)
        {
            try
            {
                return XamlReader.Parse(Regex.Replace(xaml, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", string.Empty));
            }
            catch (XamlParseException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the XAML with the deserializer, taking out each element it fails on, until it reads; null when the XAML is not XML or too much would go.
        /// </summary>
        public static object Repair(string xaml, Func<string, object> deserializer)
        {
            string current;
            try
            {
                current = XDocument.Parse(xaml).ToString(SaveOptions.DisableFormatting);
            }
            catch (XmlException)
            {
                return null;
            }

            for (int removed = 0; removed <= MaxRemovedElements; removed++)
            {
                try
                {
                    return deserializer(current);
                }
                catch (XamlParseException e)
                {
                    var document = XDocument.Parse(current, LoadOptions.SetLineInfo);
                    var failing = document.Root.Descendants().LastOrDefault(x => ((IXmlLineInfo)x).LineNumber < e.LineNumber
                        || (((IXmlLineInfo)x).LineNumber == e.LineNumber && ((IXmlLineInfo)x).LinePosition <= e.LinePosition));
                    if (failing == null)
                    {
                        return null;
                    }
                    failing.Remove();
                    current = document.ToString(SaveOptions.DisableFormatting);
                }
            }
            return null;
        }
    }
}
