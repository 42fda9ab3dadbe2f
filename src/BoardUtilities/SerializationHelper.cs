using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace BoardUtilities
{
    public static partial class SerializationHelper
    {
        /// <summary>
        /// A serializable object as Base64 text; the binder, if any, maps the types.
        /// </summary>
        public static string SerializeToString(object value, SerializationBinder binder)
        {
            return Convert.ToBase64String(SerializeToBytes(value, false, binder));
        }

        public static object DeserializeFromString(string text, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(text)))
            {
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
            }
        }

        /// <summary>
        /// A serializable object as bytes, compressed with GZip when compress is true.
        /// </summary>
        public static byte[] SerializeToBytes(object value, bool compress)
        {
            return SerializeToBytes(value, compress, null);
        }

        private static byte[] SerializeToBytes(object value, bool compress, SerializationBinder binder)
        {
            using (var stream = new MemoryStream())
            {
                using (Stream target = compress ? new GZipStream(stream, CompressionMode.Compress, true) : (Stream)stream)
                {
                    new BinaryFormatter { Binder = binder }.Serialize(target, value);
                }
                return stream.ToArray();
            }
        }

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
