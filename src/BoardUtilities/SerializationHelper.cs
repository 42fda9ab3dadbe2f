using System.IO;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace BoardUtilities
{
    public static partial class SerializationHelper
    {
        /// <summary>
        /// Reads an object written by the XmlSerializer from a file.
        /// </summary>
        public static T DeserializeFromXmlFile<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Reads a FlowDocument saved as XAML from the start of a stream.
        /// </summary>
        public static FlowDocument DeserializeFlowDocumentFromStream(MemoryStream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            return (FlowDocument)XamlReader.Load(stream);
        }
    }
}
