using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.Serialization;
using Procedures.Action;

namespace BoardUtilities
{
    public static partial class SerializationHelper
    {
        /// <summary>
        /// One shared instance; the binder has no fields.
        /// </summary>
        private static readonly SerializationBinder ProjectTypes = new ProjectTypesBinder();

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
                // A null binder leaves type binding to the BinaryFormatter's default.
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
                // leaveOpen is true, so disposing the GZipStream writes its last block and still
                // leaves the MemoryStream readable.
                using (Stream target = compress ? new GZipStream(stream, CompressionMode.Compress, true) : (Stream)stream)
                {
                    new BinaryFormatter { Binder = binder }.Serialize(target, value);
                }
                // This runs after target is disposed. When target is the MemoryStream itself,
                // ToArray still works on a closed MemoryStream.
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
            // Rewinds first, so a stream that was just written can be passed in as is.
            stream.Seek(0, SeekOrigin.Begin);
            return (FlowDocument)XamlReader.Load(stream);
        }

        /// <summary>
        /// Reads capsules, procedures and procedure contexts with only the types that the project writes into them: its own
        /// types, the steps of procedures (whichever assembly holds them), and the framework's values, enums, arrays and
        /// collections that carry them. Data that names any other type is refused.
        /// </summary>
        private sealed class ProjectTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // the NetDataContractSerializer names mscorlib "0"
                Type type = assemblyName == "0" ? Type.GetType(typeName, false) : Type.GetType(typeName + ", " + assemblyName, false);
                // With false, Type.GetType returns null for a type it cannot load, and that type
                // is refused like any outside one.
                if (type == null || !IsProjectType(type))
                {
                    throw new SerializationException(string.Format("The type '{0}' is not one that Board writes.", typeName));
                }
                return type;
            }

            private static bool IsProjectType(Type type)
            {
                if (type.IsArray)
                {
                    // Arrays count by their element type: Guid[] passes, and an array of an
                    // outside type does not.
                    return IsProjectType(type.GetElementType());
                }
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    // A closed generic passes only when its definition and every argument pass:
                    // List<Guid> passes through List<> and Guid.
                    return IsProjectType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsProjectType);
                }
                // && binds tighter than ||, so the three framework assemblies count only for the
                // three collection namespaces. Nullable<> is listed separately because it sits in
                // System.
                return type.Assembly == typeof(ProjectTypesBinder).Assembly || typeof(IAction).IsAssignableFrom(type)
                    || type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Version) || type == typeof(Nullable<>)
                    || (type.Assembly == typeof(object).Assembly || type.Assembly == typeof(ObservableCollection<>).Assembly || type.Assembly == typeof(Enumerable).Assembly)
                        && (type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel");
            }
        }
    }
}
