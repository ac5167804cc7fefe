using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using VisualImageFinder.AppSettings;
using VisualImageFinder.Common;
using VisualImageFinder.Helper;
using VisualImageFinder.Model;
using Xunit;

namespace VisualImageFinder.Tests
{
    /// <summary>
    /// The Lightroom catalog reader, the move history and the registration flag.
    /// </summary>
    [Collection("Settings.Default")]
    public class CatalogAndHistoryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pe-tests-" + Guid.NewGuid().ToString("N"));

        public CatalogAndHistoryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Settings.Default.externalPath = "";
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadAllFilesReadsEveryPictureOfTheCatalog()
        {
            string catalog = Path.Combine(folder, "Test Catalog.lrcat");
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + catalog))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(
                    "CREATE TABLE AgLibraryRootFolder (id_local INTEGER, absolutePath TEXT);" +
                    "CREATE TABLE AgLibraryFolder (id_local INTEGER, rootFolder INTEGER, pathFromRoot TEXT);" +
                    "CREATE TABLE AgLibraryFile (id_local INTEGER, folder INTEGER, idx_filename TEXT);" +
                    "INSERT INTO AgLibraryRootFolder VALUES (1, 'C:/Photos/');" +
                    "INSERT INTO AgLibraryFolder VALUES (10, 1, '2020/'), (11, 1, '2021/trip/');" +
                    "INSERT INTO AgLibraryFile VALUES (100, 10, 'a.jpg'), (101, 11, 'b.png');", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            SQLiteConnection.ClearAllPools();
            Settings.Default.externalPath = catalog;

            List<LightRoomFiles> files = DBManager.LoadAllFiles();

            Assert.Equal(new[] { "C:/Photos/2020/a.jpg", "C:/Photos/2021/trip/b.png" },
                files.Select(f => f.root_path + f.folder_path + f.file_name).OrderBy(p => p).ToArray());
        }

        [Fact]
        public void LoadAllFilesGivesNullWithoutCatalog()
        {
            Settings.Default.externalPath = Path.Combine(folder, "missing.lrcat");

            Assert.Null(DBManager.LoadAllFiles());
        }

        [Fact]
        public void WrittenHistoryIsReadBackWithItsMovedFiles()
        {
            HistoryManager manager = new HistoryManager(folder);
            DateTime before = DateTime.Now;
            List<string> moved = new List<string> { @"C:\Photos\a.jpg", @"C:\Photos\b.jpg" };

            string file = manager.writeXML(@"D:\Duplicates", moved);

            HistoryDetails history = Assert.Single(manager.readXML());
            Assert.Equal(file, history.xmlFilePath);
            Assert.Equal(@"D:\Duplicates", history.dest);
            Assert.InRange(history.dateTime, before, DateTime.Now);
            Assert.Equal(moved, XDocument.Load(file).Descendants("BacupPath").Select(x => (string)x).ToList());
        }

        [Fact]
        public void LocalRegistrationFollowsTheOfflineFlag()
        {
            object saved = RegistryHelper.GetRegistryKeyValue("IsOfflineRegistered");
            try
            {
                RegistryHelper.SetRegistryKeyValue("IsOfflineRegistered", false);
                Assert.False(AppManager.IsAppLocalRegistered());
                RegistryHelper.SetRegistryKeyValue("IsOfflineRegistered", true);
                Assert.True(AppManager.IsAppLocalRegistered());
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\PictureEcho"))
                {
                    if (saved == null)
                    {
                        key.DeleteValue("IsOfflineRegistered", false);
                    }
                    else
                    {
                        key.SetValue("IsOfflineRegistered", saved);
                    }
                }
            }
        }
    }
}
