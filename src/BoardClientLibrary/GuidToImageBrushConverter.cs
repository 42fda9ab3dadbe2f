/*
 * Parses a XAML ImageBrush string for one-way binding and returns its image source, or null. With
 * a proxy service, the source is rebuilt as a fresh bitmap object from its path or ID. Otherwise,
 * a capsule bitmap is passed through only when the current capsule still lists its media. Any
 * parse or lookup failure inside the try yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using BoardBaseClasses;
using BoardClientLibrary;
using System.Windows.Markup;

namespace BoardClientLibrary
{
    public class GuidToImageBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value passes the first test, since null does not equal the empty string, and
            // is caught by the second.
            if ((string)value == string.Empty || value == null)
            {
                return null;
            }
            else
            {
                try
                {
                    ImageBrush imageBrush = (ImageBrush)XamlReader.Parse((string)value);
                    ImageSource imageSource = imageBrush.ImageSource;
                    if (BoardContext.Current.IsProxyService)
                    {
                        if (imageSource is BoardRemoteBitmapImage)
                        {
                            return new BoardRemoteBitmapImage(((BoardRemoteBitmapImage)imageSource).ImagePath, true);
                        }
                        else if (imageSource is BoardBitmapImage)
                        {
                            return new BoardBitmapImage(((BoardBitmapImage)imageSource).ImageID, false, true);
                        }
                    }
                    else
                    {
                        // Sources that are not BoardBitmapImage, including a brush with no
                        // ImageSource, are returned unchanged.
                        if (imageSource != null && imageSource is BoardBitmapImage)
                        {
                            if (BoardContext.Current.CurrentCapsule.MediaMetaData.ContainsKey(((BoardBitmapImage)imageSource).ImageID))
                            {
                                return imageSource;
                            }
                            return (null);
                        }
                        else
                            return imageSource;
                    }
                }
                catch
                {
                    return (null);
                }
            }
            // Reached in proxy mode when the source is neither bitmap type, for example null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
