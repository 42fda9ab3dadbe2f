/*
 * Turns the parts of a capsule into streams and back. The capsule and its tile properties go
 * through the shared SerializeToBytes uncompressed, and come back through a BinaryFormatter held
 * to the ProjectTypes binder. Screens travel as XAML, procedures as UTF-8 text from the
 * NetDataContractSerializer, and media as their raw file bytes. The writers bind no types, while
 * every reader of binary or procedure data uses ProjectTypes, so data naming any other type fails
 * with a SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Markup;
using BoardSharedStructures;
using Procedures;

namespace BoardUtilities
{
    /// <summary>
    /// The entries of a capsule: the capsule and its tile properties in binary form, screens as XAML, procedures as XML, media as their file.
    /// </summary>
    public static partial class SerializationHelper
    {
        public static Stream SerializeCapsuleToStream(Capsule capsule)
        {
            // A MemoryStream over the array starts at position 0, so it is ready to read.
            return new MemoryStream(SerializeToBytes(capsule, false));
        }

        public static Capsule DeserializeCapsuleFromStream(Stream stream)
        {
            return (Capsule)new BinaryFormatter { Binder = ProjectTypes }.Deserialize(stream);
        }

        public static Stream SerializeCapsuleTilePropertiesToStream(CapsuleTileProperties properties)
        {
            return new MemoryStream(SerializeToBytes(properties, false));
        }

        public static CapsuleTileProperties DeserializeCapsuleTilePropertiesFromStream(Stream stream)
        {
            return (CapsuleTileProperties)new BinaryFormatter { Binder = ProjectTypes }.Deserialize(stream);
        }

        public static Stream SerializeScreenToStream(Screen screen)
        {
            var stream = new MemoryStream();
            XamlWriter.Save(screen, stream);
            // Rewinds so callers read the XAML from its start rather than from the end where
            // XamlWriter left the stream.
            stream.Position = 0;
            return stream;
        }

        public static Screen DeserializeScreenFromStream(Stream stream)
        {
            return (Screen)XamlReader.Load(stream);
        }

        public static Screen DeserializeScreenFromString(string xaml)
        {
            return (Screen)XamlReader.Parse(xaml);
        }

        public static Stream SerializeProcedureToStream(Procedure procedure)
        {
            // These are the same bytes as the string form, so both are read back with the same
            // UTF-8 decoding.
            return new MemoryStream(Encoding.UTF8.GetBytes(SerializeProcedureToString(procedure)));
        }

        public static string SerializeProcedureToString(Procedure procedure)
        {
            using (var stream = new MemoryStream())
            {
                new NetDataContractSerializer().WriteObject(stream, procedure);
                // ToArray takes every written byte, whatever the stream's position.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static Procedure DeserializeProcedureFromString(string serializedProcedure)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(serializedProcedure)))
            {
                return (Procedure)new NetDataContractSerializer { Binder = ProjectTypes }.ReadObject(stream);
            }
        }

        /// <summary>
        /// The text of a stream, read as UTF-8 from where it stands.
        /// </summary>
        public static string FromStreamToString(Stream stream)
        {
            // Disposing the reader also closes the caller's stream.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static Stream SerializeMediaFileToStream(string path)
        {
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Writes a media file of a capsule into the temp media folder, named by its Guid.
        /// </summary>
        public static void DeserializeMediaFileFromStream(Stream stream, Guid guid)
        {
            // The file name is the folder constant followed by the Guid's default text, with no
            // extension; File.Create replaces an existing file of that name.
            using (var file = File.Create(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + guid))
            {
                // Copies from the stream's current position to its end.
                stream.CopyTo(file);
            }
        }
    }
}
