/*
 * A WPF user control that lists restore-history entries from HistoryManager, newest first, and
 * lets the user restore one or clear them all. A restore click does not restore anything itself:
 * btnRestore_Click fills the public fields CurrentFile, paths and DestPath and then raises the
 * bubbling RegisterAction event, so an ancestor handler can read those fields and act. The close
 * button raises CancelAction the same way. IsAlreadyRestored and UpdateNode read and stamp a
 * RestoreDate element in a history XML file, and restoreFiles moves files back by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Data;
using VisualImageFinder.Helper;
using VisualImageFinder.Model;
using System.ComponentModel;
using VisualImageFinder.UserControls;
using System.Diagnostics.CodeAnalysis;

namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// Interaction logic for HistoryDetail.xaml
    /// </summary>
    public partial class HistoryDetail : UserControl
    {
        /// <summary>
        /// Both events bubble, so any ancestor element can handle them; the CLR event wrappers
        /// below attach handlers to these same routed events.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryDetail));
        public static readonly RoutedEvent RegisterActionEvent = EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HistoryDetail)); 
       
        public event RoutedEventHandler CancelActionEventHandler
        {
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        public event RoutedEventHandler RegisterActionEventHandler
        {
            add { AddHandler(RegisterActionEvent, value); }
            remove { RemoveHandler(RegisterActionEvent, value); }
        }


        BackgroundWorker RestoreWorker; 
        List<HistoryDetails> historyDetails = new List<HistoryDetails>();
        /// <summary>
        /// Set on every restore click that reaches a history entry, even when that XML file no
        /// longer exists and no event is raised.
        /// </summary>
        public string CurrentFile = "";
        ProgressView showProgress = new ProgressView();
        public PopUpManager pop;
        public List<string> paths;
        /// <summary>
        /// Acts as a status code for RegisterAction listeners: "N" for an N/A button, "A" when the
        /// entry already has a RestoreDate, otherwise the entry's dest value.
        /// </summary>
        public string DestPath = "";
        public HistoryDetail()
        {
            InitializeComponent();
            loadListViewHistory();           
        }

        public void loadListViewHistory()
        {
            HistoryManager his = new HistoryManager();
            historyDetails = his.readXML();
            // On a null or empty result, ItemsSource is left as it was.
            if (historyDetails != null && historyDetails.Count > 0)
            {
                lvHistoryDeatl.ItemsSource = historyDetails;
                // The sort applies to the default collection view, not to historyDetails, so the
                // list keeps the order readXML returned.
                CollectionViewSource.GetDefaultView(lvHistoryDeatl.ItemsSource).SortDescriptions.Add(new SortDescription("dateTime", ListSortDirection.Descending));
            }
        }

        private void btnClosedHistoryDialogue_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs cancelRouteEventArgs = new RoutedEventArgs(CancelActionEvent);             
            RaiseEvent(cancelRouteEventArgs);
        }


        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                // The "N/A" caption marks a row with nothing to restore, and listeners learn this
                // from DestPath alone.
                if ((string)btn.Content == "N/A")
                {
                    DestPath = "N";
                    RoutedEventArgs registerRouteEventArgs = new RoutedEventArgs(RegisterActionEvent);
                    RaiseEvent(registerRouteEventArgs);
                }
                else
                {
                    HistoryDetails historyEntry = btn.DataContext as HistoryDetails;
                    string file = historyEntry.xmlFilePath;
                    string desiredXMLPath = Path.GetFileNameWithoutExtension(file) + ".txt";
                    string newPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PictureEcho\\HistoryManager\\Log") + "\\" + desiredXMLPath;
                    CurrentFile = file;
                    if (File.Exists(file))
                    {
                        // Only entries not yet stamped with a RestoreDate get their BacupPath
                        // values loaded into paths.
                        if (IsAlreadyRestored(file) != true)
                        {
                            //Get the backup paths
                            paths = XDocument.Load(file).Descendants("BacupPath").Select(x => (string)x).ToList();

                            // DestPath is set after paths, so a listener sees both when the event
                            // arrives.
                            DestPath = historyEntry.dest; 
                            RoutedEventArgs registerRouteEventArgs = new RoutedEventArgs(RegisterActionEvent);
                            RaiseEvent(registerRouteEventArgs);                            
                            
                        }
                        else
                        {
                            DestPath = "A";
                            RoutedEventArgs registerRouteEventArgs = new RoutedEventArgs(RegisterActionEvent);
                            RaiseEvent(registerRouteEventArgs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
       
        }

        /// <summary>
        /// Checks every History node under the root Table. When RestoreDate is missing,
        /// SelectSingleNode returns null and reading InnerText throws, which the catch turns into
        /// false. The result reflects only the last History node: with two nodes where only the
        /// first has a RestoreDate, it returns false. With no History nodes, it also returns false.
        /// </summary>
        public bool IsAlreadyRestored(string file)
        {
            bool IsExist = false; 
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(file);
            foreach (XmlNode node in xdoc.DocumentElement.SelectNodes("/Table/History"))
            {
                try
                {
                    string RestoreDate = node.SelectSingleNode("RestoreDate").InnerText;
                    IsExist = true; 
                }
                catch (Exception ex)
                {
                    IsExist = false; 
                }
            }
            return IsExist; 
        }

        /// <summary>
        /// Inserts RestoreDate as the first child of the first History element anywhere in the
        /// document, holding the local time in the current culture's format. A missing file is
        /// ignored, and load or save errors are swallowed.
        /// </summary>
        public void UpdateNode(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(file);
                    XmlElement newElem = xDoc.CreateElement("RestoreDate");
                    newElem.InnerText = DateTime.Now.ToString();
                    XmlNode root = xDoc.SelectSingleNode("//History");
                    root.InsertBefore(newElem, root.FirstChild);
                    xDoc.Save(file);
                }
                catch (Exception ex)
                {
                }
            }

        }


 
        /// <summary>
        /// For each original path, the method looks for a file of the same name directly inside
        /// Destination and moves it back. For example, source C:\a\x.jpg with Destination D:\out
        /// moves D:\out\x.jpg to C:\a\x.jpg. Names not found there are skipped.
        /// </summary>
        private void restoreFiles(string Destination, List<string> MovedFiles)
        {
            foreach (string source in MovedFiles)
            {
                string FileName = Path.GetFileName(source);

                string destinationFile = Destination + "\\" + FileName;
                if (File.Exists(destinationFile))
                    System.IO.File.Move(destinationFile, source);

            }
        }

        private void btnClearAllHistory_Click(object sender, RoutedEventArgs e)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PictureEcho\\HistoryManager\\Log");
            // Returns early only when the list is empty and nothing is bound.
            if (historyDetails.Count == 0 && lvHistoryDeatl.ItemsSource == null)
                return;
            foreach (HistoryDetails his in historyDetails)
            {
                // Deletes every file in the folder holding each entry's XML, not just that XML
                // file. Subfolders are left in place.
                string historyFolder = Path.GetDirectoryName(his.xmlFilePath);
                if (Directory.Exists(historyFolder))
                {
                    DirectoryInfo di = new DirectoryInfo(historyFolder);
                    foreach (FileInfo file in di.GetFiles())
                        file.Delete();
                }
            }
            historyDetails.Clear();
            // Clears both the in-memory list and the binding, so the view empties without
            // reloading.
            lvHistoryDeatl.ItemsSource = null;
        }              

        private void lvHistoryDeatl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
}
}
