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
    }
}
