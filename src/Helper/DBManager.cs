/*
 * Opens a SQLite catalog read-only and returns one root, folder and file-name triple for each row
 * that the query joins. The path comes from the stored setting, or else from a fixed location
 * under My Pictures. A missing file, or any exception while opening or reading, yields null. A
 * readable catalog with no rows yields an empty list, so callers can tell "could not read" apart
 * from "nothing found".
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using VisualImageFinder.AppSettings;
using VisualImageFinder.Model;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// Reads the pictures' paths from the Lightroom Classic catalog.
    /// </summary>
    public static class DBManager
    {
        /// <summary>
        /// Every picture of the catalog (Settings.externalPath when set, else the default catalog
        /// in My Pictures); null when the catalog is missing or cannot be read.
        /// </summary>
        public static List<LightRoomFiles> LoadAllFiles()
        {
            string catalogPath = Settings.Default.externalPath;
            if (string.IsNullOrEmpty(catalogPath))
            {
                // GetFolderPath returns the folder without a trailing separator, so the literal
                // begins with a backslash to join the two parts.
                catalogPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + @"\Lightroom\Lightroom Catalog.lrcat";
            }
            if (!File.Exists(catalogPath))
            {
                return null;
            }

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = catalogPath;
            // ReadOnly leaves the catalog file unchanged. FailIfMissing makes Open throw, rather
            // than create an empty database, if the file vanishes after the Exists check; the
            // catch then turns that into null.
            builder.ReadOnly = true;
            builder.FailIfMissing = true;
            try
            {
                // The list is built inside the try, so an exception partway through reading
                // discards the rows gathered so far and returns null instead of a partial list.
                List<LightRoomFiles> files = new List<LightRoomFiles>();
                using (SQLiteConnection connection = new SQLiteConnection(builder.ConnectionString))
                {
                    connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(LrDatabaseMapping.AllFilesQuery, connection))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position in the query's order: root, then
                            // folder, then file name. Convert.ToString turns a DBNull column into
                            // an empty string rather than null.
                            files.Add(new LightRoomFiles
                            {
                                root_path = Convert.ToString(reader[0]),
                                folder_path = Convert.ToString(reader[1]),
                                file_name = Convert.ToString(reader[2])
                            });
                        }
                    }
                }
                return files;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
