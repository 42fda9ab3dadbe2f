// Stands in for the Office core library (office.dll): _IMsoDispObj, which the project's own COMAddIn and
// COMAddIns declarations (src/Microsoft.Office.Core) derive from; and, for the stand-in
// applications, their COM add-ins list holding the Board add-in, and the plain XML file they save to.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Empty here, while office.dll's _IMsoDispObj declares Application and Creator.
    /// </summary>
    public interface _IMsoDispObj
    {
    }
}

namespace OfficeStandIns
{
    using Microsoft.Office.Core;

    /// <summary>
    /// The COM add-ins of a stand-in application: the Board add-in it was created with.
    /// </summary>
    internal class OfficeAddIns : COMAddIns
    {
        private readonly OfficeAddIn m_addIn;

        public OfficeAddIns(string progId)
        {
            m_addIn = new OfficeAddIn(progId);
        }

        /// <summary>The add-in with a ProgID, or null.</summary>
        public COMAddIn Item(ref object Index)
        {
            // Only the add-in's own ProgID finds it and anything else gives null; Office's
            // COMAddIns.Item also takes a 1-based number.
            return Equals(Index, m_addIn.ProgId) ? m_addIn : null;
        }

        public IEnumerator GetEnumerator()
        {
            return new[] { m_addIn }.GetEnumerator();
        }
    }

    internal class OfficeAddIn : COMAddIn
    {
        public OfficeAddIn(string progId)
        {
            ProgId = progId;
            Object = new BoardAddIn();
        }

        public string ProgId { get; private set; }

        public object Object { get; set; }
    }

    /// <summary>
    /// The object of a Board Office add-in: it refreshes once connected to a server (the real add-in runs the
    /// document's layouts again on that server with the filters given).
    /// </summary>
    public class BoardAddIn
    {
        private bool m_connected;

        public void Connect(string host, object port, string user, string password, bool useSSL, bool useWinEncryption)
        {
            m_connected = true;
        }

        public void RefreshSTA(object filters)
        {
            if (!m_connected)
            {
                throw new InvalidOperationException("The Board add-in is not connected");
            }
        }
    }

    /// <summary>
    /// Values in the stand-ins' XML files: strings, numbers (as Double), booleans and dates keep their type.
    /// </summary>
    internal static class OfficeFile
    {
        public static XElement Value(string name, object value, params object[] attributes)
        {
            string type = value is double ? "Double" : value is bool ? "Boolean" : value is DateTime ? "DateTime" : "String";
            return new XElement(name, attributes, new XAttribute("type", type), Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static object Value(XElement element)
        {
            switch ((string)element.Attribute("type"))
            {
                case "Double":
                    return double.Parse(element.Value, CultureInfo.InvariantCulture);
                case "Boolean":
                    return bool.Parse(element.Value);
                case "DateTime":
                    return DateTime.Parse(element.Value, CultureInfo.InvariantCulture);
                default:
                    return element.Value;
            }
        }
    }

    /// <summary>
    /// What the stand-ins paste: the system clipboard's picture or text.
    /// </summary>
    internal static class OfficeClipboard
    {
        public static Image Image()
        {
            return Clipboard.GetImage();
        }

        public static string Text()
        {
            return Clipboard.GetText();
        }

        public static byte[] Png(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
