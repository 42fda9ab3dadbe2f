/*
 * Adds, finds, fetches and deletes the media files of a capsule, keeping the capsule's Guid-keyed
 * MediaMetaData in step with storage. A local capsule holds each file as a zip entry
 * Media\{guid}.bmf inside the capsule file; any other location goes through the server interface.
 * AddMedia also puts a copy, named by the Guid, in the temporary media directory. On a file-name
 * clash it can reuse the existing Guid, so the replaced media keeps its key. The three storage
 * methods show a wait cursor while they run and reset it in a finally block.
 */
using BoardClientLibrary;
using BoardSharedStructures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardServerInterface;
using System.Windows;

namespace BoardCapsuleManager
{
    public class MediaMetaDataManager
    {
        /// <summary>
        /// Folder prefix for media entries inside a local capsule's zip, joined with the Guid and
        /// the .bmf extension.
        /// </summary>
        private static readonly string MEDIAPATH = @"Media\";

        /// <summary>
        /// A linear scan returns the first key whose FileName matches exactly (case-sensitive), or
        /// Guid.Empty when none matches. With duplicate names, the key returned depends on
        /// dictionary enumeration order.
        /// </summary>
        public static Guid FindGuidFromFileName(Capsule cps, string fileName)
        {
            foreach (Guid guid in cps.MediaMetaData.Keys)
            {
                if (cps.MediaMetaData[guid].FileName == fileName)
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Return the FileName of a media metadata.
        /// </summary>
        /// <param name="cps">The capsule.</param>
        /// <param name="guid">The media metadata Guid.</param>
        /// <returns>The media metadata FileName.</returns>
        public static string FindFileNameFromGuid(Capsule cps, Guid guid)
        {
            if (!cps.MediaMetaData.ContainsKey(guid))
            {
                return null;
            }
            else
            {
                return cps.MediaMetaData[guid].FileName;
            }
        }

        /// <summary>
        /// Add a media to the capsule, or replace an old one with the same name.
        /// </summary>
        /// <param name="cps">The capsule.</param>
        /// <param name="filePath">The media file path.</param>
        /// <returns>The guid of media metadata.</returns>
        public static Guid AddMedia(Capsule cps, string filePath, bool force = false)
        {
            // A new key is used unless the user agrees to overwrite a media with the same file
            // name, in which case the existing key replaces it.
            Guid guid = Guid.NewGuid();
            try
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetWait();
                if (!Directory.Exists(BoardCapsuleManager.TMP_MEDIA_DIRECTORY)) Directory.CreateDirectory(BoardCapsuleManager.TMP_MEDIA_DIRECTORY);
                // Only local file paths are accepted; other URI kinds show a message and return
                // Guid.Empty, and the finally block still resets the cursor.
                if (BoardUtilities.URIValidator.WhatKindOfUri(filePath) != BoardUtilities.URIValidator.KindOfUri.File)
                {
                    BoardSharedStructures.ServiceLocator.MessageBoxService.Show("Unable to retrieve the image from this path.");
                    return Guid.Empty;
                }
                string name = Path.GetFileName(filePath);

                var mediaData = new MediaMetaData(name) { LastModified = DateTime.Now };

                // Check name collision.
                foreach (var eachGuid in cps.MediaMetaData.Keys)
                {
                    var mm = cps.MediaMetaData[eachGuid];
                    if (mm.FileName == name)
                    {
                        if (Environment.UserInteractive) BoardUtilities.MouseManager.SetToNull();
                        var res = BoardSharedStructures.ServiceLocator.MessageBoxService.Show(String.Format(BoardUtilities.Globalization.Localize.Me("Do you want to overwrite the existing image ('{0}')?"), name), "", 
                            MessageBoxButton.YesNo, MessageBoxImage.Question, false);
                        // Declining leaves the loop with the new Guid, so the file is added as a
                        // second entry with the same FileName.
                        if (res != MessageBoxResult.Yes)
                            break;

                        if (Environment.UserInteractive) BoardUtilities.MouseManager.SetWait();

                        // The old media's temporary copy is deleted, and its metadata object and
                        // Guid are reused so the media keeps its existing key.
                        var tmpPath = BoardCapsuleManager.TMP_MEDIA_DIRECTORY + eachGuid.ToString();
                        System.IO.File.Delete(tmpPath);
                        mediaData = mm;
                        mediaData.LastModified = DateTime.Now;
                        guid = eachGuid;

                        //Reset BoardBitmapImages with images
                        new BoardBitmapImage(guid, true);

                        break;
                    }
                }

                //Save in tmp directory 
                var tmpMediaPath = BoardCapsuleManager.TMP_MEDIA_DIRECTORY + guid.ToString();
                // The temporary copy, named by the Guid, is written before the capsule is updated
                // and replaces any file already at that path.
                System.IO.File.Copy(filePath, tmpMediaPath, true);

                //Save in capsule.
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                {
                    using (var tempDsr = BoardUtilities.SerializationHelper.SerializeMediaFileToStream(filePath))
                    {
                        // Rewinds the serialized stream when possible so the zip entry gets its
                        // whole content.
                        if (tempDsr.CanSeek)
                            tempDsr.Position = 0;
                        Zipper.WriteInZip(tempDsr, cps.Path, MEDIAPATH + guid.ToString() + ".bmf", true);
                        tempDsr.Flush();
                    }
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.AddMedia(cps.Path, filePath, guid, force);
                }
                // Update metadata
                cps.MediaMetaData.Remove(guid);
                // Remove followed by Add acts as an upsert: a reused Guid gets its refreshed
                // metadata, and a new Guid is simply inserted. This runs after the loop so the key
                // collection is not changed while it is being enumerated.
                cps.MediaMetaData.Add(guid, mediaData);

            }
            catch (Exception)
            {
                // Any failure, including in the zip or server write, shows a message and returns
                // Guid.Empty; the dictionary changes only when every earlier step succeeded.
                BoardSharedStructures.ServiceLocator.MessageBoxService.Show("Cannot add media file.");
                guid = Guid.Empty;
            }
            finally
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetToNull();
            }
            return guid;
        }


        /// <summary>
        /// Get the media with the specified ID from the currently opened capsule.
        /// </summary>
        /// <param name="cps"></param>
        /// <param name="guid">The Guid of the media item.</param>
        public static void GetMedia(Capsule cps, Guid guid)
        {
            // There is no catch, so read or server errors reach the caller; the finally block
            // still resets the cursor.
            try
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetWait();
                if (!Directory.Exists(BoardCapsuleManager.TMP_MEDIA_DIRECTORY)) 
                    Directory.CreateDirectory(BoardCapsuleManager.TMP_MEDIA_DIRECTORY);
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                {
                    using (Stream fileStream = Zipper.ReadFromZip(cps.Path, MEDIAPATH + guid.ToString() + ".bmf"))
                    {
                        // The entry Media\{guid}.bmf is read and passed, with the Guid, to the
                        // deserializer; the zip stream is disposed afterwards.
                        BoardUtilities.SerializationHelper.DeserializeMediaFileFromStream(fileStream, guid);
                    }
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.GetMedia(cps.Path, guid);
                }
            }
            finally
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetToNull();
            }
            return;
        }

        /// <summary>
        /// Delete the media with the specified ID from the currently opened capsule.
        /// </summary>
        /// <param name="cps"></param>
        /// <param name="guid">The Guid of the media item.</param>
        public static void DeleteMedia(Capsule cps, Guid guid)
        {
            try
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetWait();
                // The metadata entry is removed before storage is touched, so it stays removed
                // even when the storage delete fails.
                cps.MediaMetaData.Remove(guid);
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                {
                    Zipper.DeleteInZip(cps.Path, MEDIAPATH + guid.ToString() + ".bmf");
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.DeleteMedia(cps.Path, guid);
                }
            }
            catch (Exception)
            {
                // Local failures are reported and swallowed, while server failures are rethrown to
                // the caller.
                if (cps.Location == BoardUtilities.LocationEnum.Local)
                {
                    BoardSharedStructures.ServiceLocator.MessageBoxService.Show("Cannot delete media file.");
                    return;
                }
                throw;
            }
            finally
            {
                if (Environment.UserInteractive) BoardUtilities.MouseManager.SetToNull();
            }
            return;
        }

    }
}
