/*
 * Turns a pair of bound values, a BLOBType and a database name, into a picture, or null when
 * either is missing or of another type. The cache file is named by a hash of the blob's string for
 * that database, so a file already there is reused and only a missing one is downloaded and
 * written.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// Gives the picture held in a cell of a BLOB cube ({BLOBType, database name}), from the media cache,
    /// downloading it from the server the first time.
    /// </summary>
    public class ValueToImageSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var blob = values[0] as BLOBType;
            var dbName = values[1] as string;
            if (blob == null || dbName == null)
            {
                return null;
            }

            string path = BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + BoardClientUtils.GenerateHash(blob.GetStringForHash(dbName));
            if (!File.Exists(path))
            {
                // CreateDirectory does nothing when the directory exists, so it is safe to call
                // before each download.
                Directory.CreateDirectory(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY);
                using (MemoryStream stream = BoardServerInterface.BoardServerInterface.GetBLOBFile(dbName, blob))
                {
                    File.WriteAllBytes(path, stream.ToArray());
                }
            }

            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file during EndInit, so the bitmap does not keep the cache
            // file open.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path);
            image.EndInit();
            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding only goes from cube to picture; writing back throws.
            throw new NotSupportedException();
        }
    }
}
