/*
 * Maps a tree node's header text to the icon shown beside it, for one-way bindings. Convert tests
 * the string for a backslash and then for a fixed sequence of folder words. The first match
 * returns a BitmapImage loaded from the application's packed assets, and a generic folder icon is
 * returned when nothing matches.
 */
#region Namespace

using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

#endregion

namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// From folder path to folder to image
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class HeaderToImageConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, so callers can reuse one converter instead of building their own; it
        /// holds no state.
        /// </summary>
        public static HeaderToImageConverter Instance = new HeaderToImageConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null header returns the pack URI as a plain string rather than a BitmapImage, and
            // it names a different asset from the fallback at the end.
            if (value == null)
            {
                return @"pack://application:,,,/UI/Styles/Assets/folder.png";
            }
            else
            {
                // This test runs first, so any text containing a backslash, such as C:\, gets the
                // disk icon even if it also contains a folder word like Desktop.
                if ((value as string).Contains(@"\"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/disk_icon.png"));
                }
                else if ((value as string).Contains("Desktop"))
                {
                    // Contains is ordinal and case-sensitive, so a header reading desktop in lower
                    // case falls through to the generic folder icon.
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/desktop_icon.png"));
                }
                else if ((value as string).Contains("Document"))
                {
                    // Matches any header containing Document, so both Document and Documents
                    // select this icon.
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/document_icon.png"));

                }
                else if ((value as string).Contains("Music"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/music_icon.png"));
                }
                else if ((value as string).Contains("Pictures"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/images_icon.png"));
                }
                else if ((value as string).Contains("Videos"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/video_icon.png"));
                }
                else if ((value as string).Contains("Downloads"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/download_icon.png"));
                }
                else if ((value as string).Contains("OneDrive"))
                    {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/OneDrive-.png"));
                }
                else if ((value as string).Contains("Dropbox"))
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/dropbox.png"));
                }
                else
                {
                    // Reached only when no earlier test matched, for example a plain folder name
                    // such as Projects.
                    return new BitmapImage(new Uri(@"pack://application:,,,/UI/Styles/Assets/folder_icon.png"));
                }

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always throws, so the converter supports only bindings that go from header to image.
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
