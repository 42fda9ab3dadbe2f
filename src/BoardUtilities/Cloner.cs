using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BoardUtilities
{
    public static class Cloner
    {
        /// <summary>
        /// Deep copy of a serializable object; null stays null.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (source == null)
            {
                return default(T);
            }

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// A deep copy made by writing the object as XAML and reading it back; null stays null.
        /// </summary>
        public static T XamlClone<T>(T source)
        {
            return source == null ? default(T) : (T)System.Xaml.XamlServices.Parse(System.Xaml.XamlServices.Save(source));
        }
    }
}
