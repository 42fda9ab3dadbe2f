/*
 * Turns FlowDocument XAML into single-line HTML. ConvertXamlToHtml parses the XAML and puts the
 * converted children of the root into html/body. ConvertChildren keeps text and any element named
 * in Elements, and Convert builds that element and calls back into ConvertChildren. GetStyle and
 * ToCss turn the attributes named in Styles into an inline CSS string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace HTMLConverter
{
    /// <summary>
    /// Converts the XAML of a FlowDocument to HTML: blocks and inlines become the HTML elements that match them, and their
    /// formatting properties become CSS styles. UI containers and images are left out.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        /// <summary>
        /// Keys are XAML local names. An element missing here, such as the property element
        /// Table.Columns, is dropped together with everything inside it.
        /// </summary>
        private static readonly Dictionary<string, string> Elements = new Dictionary<string, string>
        {
            { "FlowDocument", "div" }, { "Section", "div" }, { "Figure", "div" }, { "Floater", "div" }, { "Paragraph", "p" },
            { "Run", "span" }, { "Span", "span" }, { "Bold", "b" }, { "Italic", "i" }, { "Underline", "u" }, { "Hyperlink", "a" },
            { "LineBreak", "br" }, { "List", "ul" }, { "ListItem", "li" }, { "Table", "table" }, { "TableRowGroup", "tbody" },
            { "TableRow", "tr" }, { "TableCell", "td" }
        };

        /// <summary>
        /// Only attributes named here become CSS; Convert reads NavigateUri, ColumnSpan, RowSpan
        /// and Text separately.
        /// </summary>
        private static readonly Dictionary<string, string> Styles = new Dictionary<string, string>
        {
            { "FontFamily", "font-family" }, { "FontSize", "font-size" }, { "FontWeight", "font-weight" }, { "FontStyle", "font-style" },
            { "Foreground", "color" }, { "Background", "background-color" }, { "TextAlignment", "text-align" },
            { "TextDecorations", "text-decoration" }, { "Margin", "margin" }, { "Padding", "padding" },
            { "BorderThickness", "border-width" }, { "BorderBrush", "border-color" }, { "LineHeight", "line-height" }
        };

        /// <summary>
        /// The HTML page of a FlowDocument's XAML. Unless noPreValues is true, the spaces and line breaks of the text are kept.
        /// </summary>
        public static string ConvertXamlToHtml(string xamlString, bool noPreValues)
        {
            // Only the root's attributes and children are used, not its tag.
            XElement document = XElement.Parse(xamlString);
            var body = new XElement("body", ConvertChildren(document));
            // The root's formatting goes on body. With pre-wrap, spaces and line breaks inside the
            // text stay visible in a browser.
            string style = GetStyle(document) + (noPreValues ? string.Empty : "white-space:pre-wrap;");
            if (style.Length > 0)
            {
                body.SetAttributeValue("style", style);
            }
            // Indented output would add whitespace text, and pre-wrap would show it.
            return new XElement("html", body).ToString(SaveOptions.DisableFormatting);
        }

        private static IEnumerable<XNode> ConvertChildren(XElement element)
        {
            foreach (XNode node in element.Nodes())
            {
                var text = node as XText;
                var child = node as XElement;
                if (text != null)
                {
                    yield return new XText(text.Value);
                }
                else if (child != null && Elements.ContainsKey(child.Name.LocalName))
                {
                    yield return Convert(child);
                }
            }
        }

        private static XElement Convert(XElement element)
        {
            string name = element.Name.LocalName;
            string markerStyle = (string)element.Attribute("MarkerStyle");
            // Example: a List with MarkerStyle="Decimal" becomes ol. Any other List, with or
            // without a MarkerStyle, becomes ul.
            var html = new XElement(name == "List" && markerStyle == "Decimal" ? "ol" : Elements[name]);

            string style = GetStyle(element);
            if (style.Length > 0)
            {
                html.SetAttributeValue("style", style);
            }
            // A null value adds no attribute, so href, colspan and rowspan appear only when the
            // XAML has the matching attribute.
            html.SetAttributeValue("href", (string)element.Attribute("NavigateUri"));
            html.SetAttributeValue("colspan", (string)element.Attribute("ColumnSpan"));
            html.SetAttributeValue("rowspan", (string)element.Attribute("RowSpan"));

            // A Run can hold its text in a Text attribute; that text comes before any child nodes.
            string textAttribute = (string)element.Attribute("Text");
            if (textAttribute != null)
            {
                html.Add(new XText(textAttribute));
            }
            html.Add(ConvertChildren(element));
            return html;
        }

        private static string GetStyle(XElement element)
        {
            var style = new StringBuilder();
            foreach (XAttribute attribute in element.Attributes().Where(a => Styles.ContainsKey(a.Name.LocalName)))
            {
                string property = Styles[attribute.Name.LocalName];
                string value = ToCss(property, attribute.Value);
                if (value == null)
                {
                    continue;
                }
                style.Append(property).Append(':').Append(value).Append(';');
                // CSS draws no border unless a border style is set, so a solid style follows each
                // border-width.
                if (property == "border-width")
                {
                    style.Append("border-style:solid;");
                }
            }
            return style.ToString();
        }

        private static string ToCss(string property, string value)
        {
            switch (property)
            {
                case "color":
                case "background-color":
                case "border-color":
                    // An #AARRGGBB colour loses its alpha: #FF1E90FF gives #1E90FF, and alpha 00
                    // gives transparent. Named colours and #RRGGBB are lowercased.
                    if (value.StartsWith("#") && value.Length == 9)
                    {
                        return value.Substring(1, 2) == "00" ? "transparent" : "#" + value.Substring(3);
                    }
                    return value.ToLowerInvariant();
                case "font-family":
                    return value;
                case "font-size":
                case "line-height":
                    // Example: 14 gives 14px. A value that does not parse, such as Auto, returns
                    // null, and GetStyle leaves the property out.
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? value + "px" : null;
                case "margin":
                case "padding":
                case "border-width":
                    // A XAML Thickness is left,top,right,bottom, while CSS wants top right bottom
                    // left, so 1,2,3,4 gives 2px 3px 4px 1px.
                    string[] sides = value.Split(',');
                    return sides.Length == 4
                        ? string.Join(" ", new[] { sides[1], sides[2], sides[3], sides[0] }.Select(s => s.Trim() + "px"))
                        : value.Trim() + "px";
                default:
                    // Example: Bold becomes bold and Center becomes center.
                    return value.ToLowerInvariant();
            }
        }
    }
}
