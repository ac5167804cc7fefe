using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace VisualImageFinder.Updater
{
    /// <summary>
    /// Checks the update file (&lt;item&gt;&lt;version/&gt;&lt;url/&gt;&lt;/item&gt;) and offers the download of a newer version.
    /// </summary>
    public static class AutoUpdater
    {
        /// <summary>
        /// When true, the user is told also that the program is up to date.
        /// </summary>
        public static bool IgnoreReminder;

        public static void Start(string url)
        {
            Window owner = Application.Current == null ? null : Application.Current.MainWindow;
            string downloadUrl;
            try
            {
                downloadUrl = GetNewerVersionUrl(url, Assembly.GetExecutingAssembly().GetName().Version);
            }
            catch (Exception)
            {
                CustomMessageBox.Show(owner, "Could not check for updates. Please try again later.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (downloadUrl != null)
            {
                if (CustomMessageBox.Show(owner, "A new version of PictureEcho is available. Do you want to download it now?", "PictureEcho", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Process.Start(new ProcessStartInfo(downloadUrl));
                }
            }
            else if (IgnoreReminder)
            {
                CustomMessageBox.Show(owner, "You are using the latest version of PictureEcho.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Reads the update file at url (a web address or a file path): the download url when its
        /// version is newer than current, else null. Throws when the file cannot be read.
        /// </summary>
        public static string GetNewerVersionUrl(string url, Version current)
        {
            XmlDocument document = new XmlDocument();
            document.Load(url);
            XmlNode version = document.SelectSingleNode("/item/version");
            XmlNode download = document.SelectSingleNode("/item/url");
            if (version == null || download == null)
            {
                throw new FormatException("The update file has no version or url.");
            }
            return new Version(version.InnerText.Trim()) > current ? download.InnerText.Trim() : null;
        }
    }
}
