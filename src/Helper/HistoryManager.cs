using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VisualImageFinder.Model;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// The history of moves to a folder: one XML file per move, read by the History screen to restore.
    /// </summary>
    public class HistoryManager
    {
        private readonly string historyFolder;

        public HistoryManager()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PictureEcho", "HistoryManager"))
        {
        }

        public HistoryManager(string historyFolder)
        {
            this.historyFolder = historyFolder;
        }

        /// <summary>
        /// One entry per history file; files that cannot be read are left out.
        /// </summary>
        public List<HistoryDetails> readXML()
        {
            List<HistoryDetails> details = new List<HistoryDetails>();
            if (!Directory.Exists(historyFolder))
            {
                return details;
            }
            foreach (string file in Directory.GetFiles(historyFolder, "*.xml"))
            {
                try
                {
                    XElement history = XDocument.Load(file).Root.Element("History");
                    details.Add(new HistoryDetails
                    {
                        dateTime = DateTime.Parse((string)history.Element("Date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        dest = (string)history.Element("Destination"),
                        xmlFilePath = file
                    });
                }
                catch (Exception)
                {
                }
            }
            return details;
        }

        /// <summary>
        /// Records a move of movedFiles (their original paths) into dest in a new history file; returns its path.
        /// </summary>
        public string writeXML(string dest, List<string> movedFiles)
        {
            Directory.CreateDirectory(historyFolder);
            DateTime now = DateTime.Now;
            string stamp = now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture);
            string file = Path.Combine(historyFolder, "History_" + stamp + ".xml");
            for (int i = 1; File.Exists(file); i++)
            {
                file = Path.Combine(historyFolder, "History_" + stamp + "_" + i + ".xml");
            }

            XElement history = new XElement("History",
                new XElement("Date", now.ToString("o", CultureInfo.InvariantCulture)),
                new XElement("Destination", dest),
                movedFiles.Select(path => new XElement("BacupPath", path)));
            new XDocument(new XElement("Table", history)).Save(file);
            return file;
        }
    }
}
