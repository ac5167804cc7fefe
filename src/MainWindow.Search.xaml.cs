/*
 * Runs an image scan started from the search button. It checks the chosen sources and fills the
 * shared search parameters `pm` with included and excluded folders and extensions. It then shows
 * the `showProgress` popup and starts `scanThread` on one of three paths: `startScan` for
 * folder-based modes, `CollectBridgeFiles` for the favorites and collections path, or
 * `GetFilesFromLightRoom` for the database path. Each path collects candidate files into `myFiles`
 * and passes them to `ReadImageData`; the organizer mode passes them to a background worker
 * instead. `drawList` groups similar entries of `myImagesList` into `lstVisualDuplicateImage`
 * through the dispatcher, and updates `GroupNo`, `duplicateImages` and `wastedSpace`.
 * `ApplySettings` must succeed on the UI thread before `startScan` runs, because `startScan` reads
 * the `pm` lists that it builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using VisualImageFinder.Helper;
using VisualImageFinder.Model;
using CustomEnumerator;
using System.Xml;
using VisualImageFinder.Common;
using EyeOpen.Imaging;
using VisualImageFinder.Core;
using System.Xml.Linq;

namespace VisualImageFinder
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds `pm` from the UI and the saved settings for a new scan. It returns false after
        /// showing a message and re-enabling the search button in two cases: a UNC entry names only
        /// a server, or no usable folder remains. True means `pm` holds at least one directory.
        /// Only the three modes tested below add directories, so in any other mode the list stays
        /// empty and the count check returns false.
        /// </summary>
        private bool ApplySettings()
        {
            searchOption = AppSettings.Settings.Default.SearchOption;
            dest = destinatonPath.Text + "\\BriveTiaOrganize";
            // The slider value is a double and the cast truncates it, so 85.7 is passed as 85.
            SetScanParameters(searchOption, (int)similaritySlider.Value);

            // Both lists are cleared so that folders and extensions from an earlier scan do not
            // carry over into this one.
            pm.IncludedDirectories.Clear();
            pm.IncludedExtensions.Clear();
            if (scanModeOperation == ScanMode.SearchDuplicates || scanModeOperation == ScanMode.ScanByImage || scanModeOperation == ScanMode.ImageOrganizer)
            {
                foreach (ListBoxItem pathItem in lstBoxAddPath.Items)
                {
                    // A UNC entry that names only a server has no share part. For example,
                    // "\\host" becomes a Uri with PathAndQuery "/" and a single segment, so it is
                    // rejected before any folder is added.
                    if (Functions.PathIsUNC(pathItem.Content.ToString()))
                    {
                        Uri uri = new Uri(pathItem.Content.ToString());
                        if (uri.Segments.Length == 1 || uri.PathAndQuery.Equals("/"))
                        {
                            CustomMessageBox.Show(this, "Please select valid UNC Path", "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableUI();
                            return false;
                        }
                    }
                    // Entries for which `Functions.ISPathParentExist` returns true for this list
                    // are skipped entirely.
                    if (!Functions.ISPathParentExist(lstBoxAddPath, pathItem.Content.ToString()))
                    {
                        // A Windows library file is XML. Each `simpleLocation` element holds a
                        // `url`, and only urls of the form "knownfolder:{guid}" are resolved here;
                        // any other url form is read and ignored.
                        if (pathItem.Content.ToString().Contains(".library-ms"))
                        {
                            // `SHGetKnownFolderPath` allocates the returned string with the COM
                            // task allocator. The pointer is therefore converted and released with
                            // `FreeCoTaskMem` on each pass of the loop.
                            IntPtr pszPath = IntPtr.Zero;
                            using (XmlReader reader = XmlReader.Create(pathItem.Content.ToString()))
                            {
                                while (reader.ReadToFollowing("simpleLocation"))
                                {
                                    reader.ReadToFollowing("url");
                                    string folderPath = reader.ReadElementContentAsString();
                                    if (folderPath.Contains("knownfolder"))
                                    {
                                        // Stripping the prefix and the closing brace leaves bare
                                        // GUID text for the `Guid` constructor, which throws if
                                        // the text is malformed.
                                        folderPath = folderPath.Replace("knownfolder:{", "");
                                        folderPath = folderPath.Replace("}", "");
                                        Guid guidFolderPath = new Guid(folderPath);
                                        SHGetKnownFolderPath(guidFolderPath, 0, IntPtr.Zero, ref pszPath);
                                        string path = Marshal.PtrToStringUni(pszPath);
                                        Marshal.FreeCoTaskMem(pszPath);
                                        pm.IncludedDirectories.Add(path);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A plain entry is added only if the directory exists at this moment;
                            // missing folders are dropped without a message.
                            if (Directory.Exists(pathItem.Content.ToString()))
                            {
                                pm.IncludedDirectories.Add(pathItem.Content.ToString());
                            }
                        }

                    }
                }

            }
            else
            {
                _ = ScanModeMain;
            }


            // This check covers every way the list can end up empty: all entries skipped,
            // libraries with no known-folder urls, folders that no longer exist, or a mode that
            // adds nothing.
            if (pm.IncludedDirectories.Count == 0)
            {
                CustomMessageBox.Show(this, "Please add a folder/drive to scan.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                EnableUI();
                return false;
            }

            // Exclusions come only from settings. A null setting leaves the exclusion list empty
            // rather than failing.
            pm.ExcludedDirectories.Clear();
            if (AppSettings.Settings.Default.ExcludedPath != null)
            {
                foreach (string excludedPath in AppSettings.Settings.Default.ExcludedPath)
                {
                    pm.ExcludedDirectories.Add(excludedPath);
                }
            }

            // A `matchType` of 0 takes every extension from the single `extAll` setting. Any other
            // value builds the list from the per-format checkboxes. Each setting is lowercased and
            // split on ';', so "JPG;PNG" becomes "jpg" and "png", and a trailing ';' adds an empty
            // entry.
            if (matchType == 0)
            {
                foreach (string extAll in AppSettings.Settings.Default.extAll.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(extAll);
                }
            }
            else
            {
                setExtensions();
            }

            return true;
        }

        /// <summary>
        /// Appends the extensions of each checked format group to `pm.IncludedExtensions`. It never
        /// clears the list, so a caller needing a fresh list must clear it first, as
        /// `ApplySettings` does. An extension listed in two checked groups is added twice.
        /// </summary>
        void setExtensions()
        {
            if (AppSettings.Settings.Default.chkJPEG)
            {
                foreach (string strJPEG in AppSettings.Settings.Default.extJPEG.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strJPEG);
                }
            }
            if (AppSettings.Settings.Default.chkGIF)
            {
                foreach (string strGIF in AppSettings.Settings.Default.extGIF.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strGIF);
                }
            }
            if (AppSettings.Settings.Default.chkPNG)
            {
                foreach (string strPNG in AppSettings.Settings.Default.extPNG.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strPNG);
                }
            }
            if (AppSettings.Settings.Default.chkTIFF)
            {
                foreach (string strTIFF in AppSettings.Settings.Default.extTIFF.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strTIFF);
                }
            }
            if (AppSettings.Settings.Default.chkMonochrome)
            {
                foreach (string strMonochrome in AppSettings.Settings.Default.extMonochromeBitmap.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strMonochrome);
                }
            }
            if (AppSettings.Settings.Default.chkIcon)
            {
                foreach (string strIcon in AppSettings.Settings.Default.extICO.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strIcon);
                }
            }
            if (AppSettings.Settings.Default.chkOthers)
            {
                foreach (string strOthers in AppSettings.Settings.Default.extOthers.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(strOthers);
                }
            }
        }

        /// <summary>
        /// Switches the popup to its waiting state: the wait labels are visible and the progress
        /// bar and file counters are hidden. `progressEnableScreen` below is its exact inverse.
        /// </summary>
        private void progressDisableScreen()
        {
            showProgress.lblPleaseWait.Visibility = Visibility.Visible;
            showProgress.lblPleasewait1.Visibility = Visibility.Visible;
            showProgress.progressBar1.Visibility = Visibility.Hidden;
            showProgress.lbltxtTotalFiles.Visibility = Visibility.Hidden;
            showProgress.lbltxtFiles.Visibility = Visibility.Hidden;
        }
        private void progressEnableScreen()
        {
            showProgress.progressBar1.Visibility = Visibility.Visible;
            showProgress.lbltxtTotalFiles.Visibility = Visibility.Visible;
            showProgress.lbltxtFiles.Visibility = Visibility.Visible;
            showProgress.lblPleaseWait.Visibility = Visibility.Hidden;
            showProgress.lblPleasewait1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns the popup to its starting state before a new scan. The close button is hidden,
        /// both wait labels and the bar are shown, and message and count text left over from the
        /// previous run is cleared.
        /// </summary>
        private void ResetProgressView()
        {
            showProgress.btnProgressClose.Visibility = Visibility.Hidden;
            showProgress.lblPleaseWait.Visibility = Visibility.Visible;
            showProgress.lblPleasewait1.Visibility = Visibility.Visible;
            showProgress.lblPleasewait1.Content = "(Processing will start in a moment)";
            showProgress.progressBar1.Visibility = Visibility.Visible;
            showProgress.labelMessage.Content = "";
            showProgress.labelMessage1.Content = "";
            showProgress.lblTotalFiles.Content = "";
            showProgress.lbltxtTotalFiles.Visibility = Visibility.Visible;
            showProgress.lbltxtFiles.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Both branches run the same steps. `ApplySettings` runs first on the UI thread because it
        /// reads list boxes and text boxes. Only when it succeeds is the cancel handler attached,
        /// the popup shown, and `startScan` started on a new `scanThread`.
        /// </summary>
        private void ProcessStart()
        {
            if (matchType == 0)
            {
                if (ApplySettings())
                {
                    // The handler is added on every start; `pv_CancelActionEventHandler` removes
                    // itself when it fires, which keeps a single subscription between runs.
                    showProgress.CancelActionEventHandler += pv_CancelActionEventHandler;
                    pop.ShowPopUpWithContent(showProgress);
                    // Invoking an empty delegate at Background priority blocks until
                    // higher-priority dispatcher work, such as layout and rendering, has run, so
                    // the popup is drawn before the scan thread starts.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
                    scanThread = new Thread(startScan);
                    scanThread.Start();

                }
            }
            else
            {
                if (ApplySettings())
                {
                    showProgress.CancelActionEventHandler += pv_CancelActionEventHandler;
                    pop.ShowPopUpWithContent(showProgress);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
                    scanThread = new Thread(startScan);
                    scanThread.Start();
                }
            }
        }

        /// <summary>
        /// Only the search button is disabled; `EnableUI` is the matching call that turns it back
        /// on.
        /// </summary>
        private void DisableUI()
        {
            btnSearch.IsEnabled = false;
        }

        private void DisableAfterOperation()
        {
        }

        private void EnableAfterOperation()
        {
            btnSelectionOption.IsEnabled = true;
            btnSelectAction.IsEnabled = true;
        }

        /// <summary>
        /// Re-enabling goes through `BeginInvoke`, so this can be called from the scan thread as
        /// well as the UI thread without touching the control directly.
        /// </summary>
        private void EnableUI()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                btnSearch.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Clears the preview, resets the popup, disables the search button and empties
        /// `myImagesList`, then starts the scan that matches the current mode. If results are
        /// already listed, the user must confirm a rescan; declining re-enables the button and
        /// starts nothing. Each branch that refuses to start re-enables the button itself.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearPreview();
            ResetProgressView();
            DisableUI();

            if (myImagesList.Count > 0)
            {
                myImagesList.Clear();
            }

            if (lvImages.Items.Count > 0)
            {
                MessageBoxResult msgBoxResult = CustomMessageBox.Show(this, "Rescan? BriveTia will clear the current scan results.", "BriveTia", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (msgBoxResult == MessageBoxResult.Yes)
                {
                    // Old results are cleared only after the user confirms, so a declined rescan
                    // keeps the current list intact.
                    ClearList();
                    if (scanModeOperation == ScanMode.SearchDuplicates || scanModeOperation == ScanMode.LightRoomCC)
                    {
                        ProcessStart();
                    }
                    else if (scanModeOperation == ScanMode.LightRoomClassic)
                    {
                        StartScanLightRoom();
                    }
                    else if (scanModeOperation == ScanMode.ScanByImage)
                    {
                        // Scanning by image needs a source file in `lstBoxAddFile`. Without one
                        // the scan stops here with a message.
                        if (lstBoxAddFile.Items.Count == 0)
                        {
                            CustomMessageBox.Show(this, "Please add source file.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                            EnableUI();
                            return;
                        }
                        else
                        {
                            ProcessStart();
                        }
                    }
                    else if (scanModeOperation == ScanMode.CleanEmptyFolders)
                    {
                    }
                    else if (scanModeOperation == ScanMode.CloudScan)
                    {
                        ProcessStart();
                    }
                    else if (scanModeOperation == ScanMode.MobileScan)
                    {
                        ProcessStart();
                    }
                    else if (scanModeOperation == ScanMode.ImageOrganizer)
                    {
                        ProcessStart();
                    }
                    else if (ScanModeMain == 2)
                    {
                        StartScanBridge();
                    }
                }
                else
                {
                    EnableUI();
                    return;
                }
            }
            else
            {
                if (scanModeOperation == ScanMode.SearchDuplicates || scanModeOperation == ScanMode.LightRoomCC)
                {
                    ProcessStart();
                }
                else if (scanModeOperation == ScanMode.LightRoomClassic)
                {
                    StartScanLightRoom();
                }
                else if (scanModeOperation == ScanMode.ScanByImage)
                {
                    if (lstBoxAddFile.Items.Count == 0)
                    {
                        CustomMessageBox.Show(this, "Please add source file.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                        EnableUI();
                        return;
                    }
                    else if (!File.Exists(scanByFile))
                    {
                        CustomMessageBox.Show(this, "Your source file either moved or deleted.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                        EnableUI();
                        return;
                    }
                    else
                    {
                        ProcessStart();
                    }
                }
                else if (scanModeOperation == ScanMode.CleanEmptyFolders)
                {
                    // This mode has no scan of its own from this button; the user is pointed to
                    // the separate start-service button instead.
                    CustomMessageBox.Show(this, "There is no direct scan method kindly click on start service button.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                    EnableUI();
                    return;

                }
                else if (scanModeOperation == ScanMode.CloudScan)
                {
                    ProcessStart();
                }
                else if (scanModeOperation == ScanMode.MobileScan)
                {
                    ProcessStart();
                }

                else if (scanModeOperation == ScanMode.ImageOrganizer)
                {
                    ProcessStart();
                }
                else if (ScanModeMain == 2)
                {
                    StartScanBridge();
                }

            }
        }

        /// <summary>
        /// Uses the same popup and dispatcher-flush sequence as `ProcessStart`, but runs
        /// `CollectBridgeFiles` on the new thread. `ApplySettings` is not called on this path, so
        /// `pm` is not cleared here, and `readBridgeFav` adds to whatever lists `pm` already holds.
        /// </summary>
        private void StartScanBridge()
        {
            showProgress.CancelActionEventHandler += pv_CancelActionEventHandler;
            pop.ShowPopUpWithContent(showProgress);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
            scanThread = new Thread(CollectBridgeFiles);
            scanThread.Start();
        }

        private void CollectBridgeFiles()
        {
            readBridgeFav();
        }

        /// <summary>
        /// Builds a candidate collections folder under the roaming application-data folder for each
        /// version returned by `RegistryHelper.GetBridgeInstallPath`. The last existing candidate
        /// in enumeration order wins: with versions "11.0" and "12.0" both present, the "12.0"
        /// folder is returned. An empty string means no candidate existed.
        /// </summary>
        public string GetAdobeBridgeCollection()
        {
            string collectionPath = "";
            IList bridgeVersions = RegistryHelper.GetBridgeInstallPath("");
            foreach (var item in bridgeVersions)
            {
                string bridgeFolder = "Bridge " + item.ToString();
                string candidatePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Adobe\\" + bridgeFolder + "\\Collections";
                if (Directory.Exists(candidatePath))
                {
                    collectionPath = candidatePath;
                }
            }

            return collectionPath;
        }
        /// <summary>
        /// Runs on the scan thread. The favorites list from the registry feeds `pm` and a separate
        /// list of single files. The special desktop entry maps to the user's Desktop folder, and
        /// entries with the file prefix are sorted into files or folders. The folders are then
        /// enumerated, the single files are appended, and `readXML` adds collection members before
        /// reading image data.
        /// </summary>
        private void readBridgeFav()
        {
            myFiles = new List<FileInfo>();

            List<string> bridgeFiles = new List<string>();
            IList favorites = RegistryHelper.GetBridgeFavKey("Favorites");
            string searchPattern = "bridge:fs:file:///";
            Regex regex = new Regex(searchPattern);
            foreach (var favorite in favorites)
            {
                string path = favorite.ToString();

                if (path == "bridge:special:desktop")
                {
                    pm.IncludedDirectories.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }

                if (regex.IsMatch(path))
                {
                    path = path.Replace(searchPattern, "");
                    try
                    {
                        if (File.Exists(path))
                        {
                            bridgeFiles.Add(path);
                        }
                        else if (Directory.Exists(path))
                        {
                            pm.IncludedDirectories.Add(path);
                        }
                    }
                    catch (Exception er)
                    {
                    }
                }

            }

            // Extensions are chosen exactly as in `ApplySettings`, but the list is not cleared
            // first.
            if (matchType == 0)
            {
                foreach (string extAll in AppSettings.Settings.Default.extAll.ToLower().Split(';'))
                {
                    pm.IncludedExtensions.Add(extAll);
                }
            }
            else
            {
                setExtensions();
            }


            // Enumeration covers all names and filters by the defined extensions. It skips
            // recycle-bin, hidden and system files and keeps zero-byte files. The progress and
            // stop events update the popup while `EnumerateFilesOnly` runs.
            pm.FileSearchPattern = "*.*";
            pm.SearchDefinedFileTypes = true;
            pm.IgnoreRecycleBinFile = true;
            pm.IgnoreHiddenFile = true;
            pm.IgnoreSystemFile = true;
            pm.IgnoreZeroBytesFile = false;
            Enumerator = new FileEnumerator();
            Enumerator.OnScanProgress += Enumerator_OnProgressEvent;
            Enumerator.OnScanStop += Enumerator_OnScanStop;
            myFiles = Enumerator.EnumerateFilesOnly(pm);

            // Favorites that are single files are appended after enumeration. They were checked
            // only with `File.Exists`, so the extension and attribute filters above do not apply
            // to them.
            foreach (var bridgeFile in bridgeFiles)
            {
                myFiles.Add(new FileInfo(bridgeFile));
            }
            readXML();

        }

        /// <summary>
        /// Reads every file directly inside the collections folder, line by line as UTF-8. For a
        /// line containing the file-uri prefix, the prefix is removed only when a single tab
        /// directly precedes it. The last two characters are then dropped and "%20" becomes a
        /// space; no other escapes are decoded. The resulting path is kept only if `File.Exists`
        /// confirms it.
        /// </summary>
        private void readXML()
        {
            string collectionPath = GetAdobeBridgeCollection();
            if (Directory.Exists(collectionPath))
            {
                string[] files = Directory.GetFiles(collectionPath, "*", SearchOption.TopDirectoryOnly);
                foreach (var f in files)
                {
                    string searchPattern = "<file uri='bridge:fs:file:///";
                    Regex regex = new Regex(searchPattern);

                    foreach (string line in File.ReadLines(f, Encoding.UTF8))
                    {
                        if (regex.IsMatch(line))
                        {
                            string lineWithoutPrefix = line.Replace("\t" + searchPattern, "");
                            string filePath = lineWithoutPrefix.Remove(lineWithoutPrefix.Length - 2).Replace("%20", " ");
                            if (File.Exists(filePath))
                            {
                                myFiles.Add(new FileInfo(filePath));
                            }
                        }
                    }
                }
            }
            myFiles.Distinct().ToList();
            // `ReadImageData` receives `myFiles` with the enumerated files, the favorite files and
            // the collection entries, in that order.
            ReadImageData();
        }
        /// <summary>
        /// Returns true when neither of the two process names is running, or when the user agrees
        /// to close them. In that case `ProcessHelper.CloseAdobe` is called, and this method does
        /// not wait for or check the result. Declining returns false. `closeLRProcessMessage` is
        /// non-empty exactly when one of the processes was found, which is what triggers the
        /// prompt.
        /// </summary>
        bool isClosedLightRoom()
        {
            bool isClosed = false;
            HashSet<string> runningProcesses = ProcessHelper.GetAllRunningProcessFileNames();
            string closeLRProcessMessage = string.Empty;
            if (runningProcesses.Contains("Adobe Lightroom CEF Helper.exe") || runningProcesses.Contains("Lightroom.exe"))
            {
                closeLRProcessMessage += $"Adobe LightRoom";
            }
            else
            {
                isClosed = true;
            }

            if (closeLRProcessMessage != string.Empty)
            {
                if (CustomMessageBox.Show(win, string.Format("{0} must be closed to launch the scan. Do you want to continue?", closeLRProcessMessage), "Close LightRoom", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    ProcessHelper.CloseAdobe();
                    isClosed = true;
                }
                else
                {
                    isClosed = false;
                }
            }
            return isClosed;
        }
        /// <summary>
        /// Starts the database scan only after `isClosedLightRoom` agrees. Otherwise it re-enables
        /// the search button and hides the popup through `BeginInvoke`, so nothing is left waiting.
        /// </summary>
        void StartScanLightRoom()
        {
            if (isClosedLightRoom())
            {
                showProgress.CancelActionEventHandler += pv_CancelActionEventHandler;
                pop.ShowPopUpWithContent(showProgress);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
                scanThread = new Thread(GetFilesFromLightRoom);
                scanThread.Start();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    btnSearch.IsEnabled = true;
                    pop.HidePopUp();
                }));
            }
        }
        /// <summary>
        /// Runs on a background thread, either started directly or called from `startScan`.
        /// `SetScanParameters` reads the slider, so it is posted to the UI thread with
        /// `BeginInvoke`. That call does not wait, so the database load can begin before the
        /// parameters are applied. A null result from `DBManager.LoadAllFiles` ends the scan by
        /// re-enabling the button and hiding the popup.
        /// </summary>
        void GetFilesFromLightRoom()
        {
            searchOption = AppSettings.Settings.Default.SearchOption;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetScanParameters(searchOption, (int)similaritySlider.Value);
            }));
            List<LightRoomFiles> files = DBManager.LoadAllFiles();
            if (files != null)
            {
                collectData(files);
            }
            else
            {

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    btnSearch.IsEnabled = true;
                    pop.HidePopUp();
                }));

            }
        }
        /// <summary>
        /// Replaces `myFiles` with the files named in the database records. Records whose file no
        /// longer exists are skipped without a message, and the remaining list goes to
        /// `ReadImageData`.
        /// </summary>
        void collectData(List<LightRoomFiles> files)
        {
            myFiles = new List<FileInfo>();
            foreach (LightRoomFiles item in files)
            {
                string filePath = getPath(item);
                if (File.Exists(filePath))
                {
                    myFiles.Add(new FileInfo(filePath));
                }
            }
            ReadImageData();
        }
        /// <summary>
        /// Joins the three stored parts with no separator added, so each part must already carry
        /// its own slashes, as in "C:/Pics/" + "Trip/" + "a.jpg".
        /// </summary>
        string getPath(LightRoomFiles item)
        {
            return item.root_path + item.folder_path + item.file_name;
        }
        /// <summary>
        /// Compares each ungrouped image with every later one, so n images need up to n(n-1)/2
        /// comparisons. When the first match for image i is found, a header row and i itself are
        /// added to `lstVisualDuplicateImage`. Each matching j follows as a group member, and its
        /// size is added to `wastedSpace`. i counts as the kept copy and does not add to
        /// `wastedSpace`. A failure on one pair is caught so that the rest of the loop continues.
        /// </summary>
        private void drawList()
        {
            // The outer bound stops one short of the end because the last image has no later
            // partner to compare with.
            for (int i = 0; i < (myImagesList.Count - 1); i++)
            {
                if (!myImagesList[i].AlreadyInGroup)
                {
                    for (int j = (i + 1); j < myImagesList.Count; j++)
                    {
                        try
                        {
                            double hashSimilarity = 0, matchingBits = 0, imageSimilarity = 0;
                            // When both images carry a taken date and `searchOption` is not 3,
                            // pairs are first limited to a time window. They are then tested
                            // against the configurable `min*` thresholds. Every other case falls
                            // to the branch below with fixed thresholds.
                            if (myImagesList[i].isDateTakenAvailable && myImagesList[j].isDateTakenAvailable && searchOption != 3)
                            {
                                firstTakenDate = myImagesList[i].TakenDate;
                                secondTakenDate = myImagesList[j].TakenDate;
                                TimeSpan difference = firstTakenDate - secondTakenDate;
                                // `difference` is in minutes and the window includes both ends.
                                // With `timeDiff` 5, shots at 10:00 and 10:04 give -4 and pass,
                                // while 10:00 and 10:06 give -6 and are skipped.
                                withinTimeWindow = IsBetween(difference.TotalMinutes, -timeDiff, timeDiff);
                                if (withinTimeWindow && !myImagesList[j].AlreadyInGroup)
                                {
                                    // The checks run from cheapest to most expensive, and each one
                                    // can skip the pair before the next is computed.
                                    hashSimilarity = CalculatedHash.Similarity(myImagesList[i].AverageHash, myImagesList[j].AverageHash);
                                    if (hashSimilarity < minHashSimilarity)
                                    {
                                        continue;
                                    }
                                    // Counts the positions where the two brightness hashes agree;
                                    // [1,0,1] against [1,1,1] gives 2. `Zip` stops at the shorter
                                    // sequence, so only the common length is compared.
                                    matchingBits = myImagesList[i].BrightnessHash.Zip(myImagesList[j].BrightnessHash, (a, b) => a == b).Count(eq => eq);
                                    if (matchingBits < minMatchingBits)
                                    {
                                        continue;
                                    }
                                    imageSimilarity = myImagesList[i].ComparableImage.CalculateSimilarity(myImagesList[j].ComparableImage);
                                    if (imageSimilarity < minImageSimilarity)
                                    {
                                        continue;
                                    }

                                    // Only the first match of image i opens a group. `GroupNo` is
                                    // raised once, and later matches for the same i reuse that
                                    // number.
                                    if (!myImagesList[i].AlreadyInGroup)
                                    {
                                        GroupNo++;
                                        // The header row is marked `IsGroup` and carries image i's
                                        // path and size, but its display name is "Group: N".
                                        ImageInfo im = new ImageInfo() { IsGroup = true, GrpNumber = GroupNo, FilePath = myImagesList[i].FilePath, FileSize = myImagesList[i].FileSize, FileName = "Group: " + GroupNo.ToString() };
                                        // `Invoke` is synchronous, so the header is in the list
                                        // before image i and its members are added, and each group
                                        // stays contiguous.
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                lstVisualDuplicateImage.Add(im);
                                            }
                                            catch (Exception er)
                                            {

                                            }

                                        }));

                                        myImagesList[i].GrpNumber = GroupNo;
                                        myImagesList[i].AlreadyInGroup = true;
                                        myImagesList[i].Similarity = imageSimilarity;
                                        myImagesList[i].MatchingBits = matchingBits;
                                        myImagesList[i].HashSimilarity = hashSimilarity;
                                        myImagesList[i].FileSize = myImagesList[i].FileSize;
                                        // `ToFileTime` stores the dates as Windows file-time
                                        // ticks: 100-nanosecond intervals since 1601 UTC.
                                        myImagesList[i].creationDate = myImagesList[i].CreationDate.ToFileTime();
                                        myImagesList[i].modifiedDate = myImagesList[i].ModifiedDate.ToFileTime();
                                        myImagesList[i].ActionDone = false;
                                        myImagesList[i].IsGroup = false;

                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                lstVisualDuplicateImage.Add(myImagesList[i]);
                                            }
                                            catch (Exception er)
                                            {
                                            }

                                        }));

                                    }
                                    // `duplicateImages` counts group members only; neither the
                                    // header row nor image i is counted.
                                    duplicateImages++;
                                    myImagesList[j].GrpNumber = GroupNo;
                                    myImagesList[j].AlreadyInGroup = true;
                                    myImagesList[j].Similarity = imageSimilarity;
                                    myImagesList[j].MatchingBits = matchingBits;
                                    myImagesList[j].HashSimilarity = hashSimilarity;
                                    myImagesList[j].ActionDone = false;
                                    myImagesList[j].creationDate = myImagesList[j].CreationDate.ToFileTime();
                                    myImagesList[j].modifiedDate = myImagesList[j].ModifiedDate.ToFileTime();
                                    myImagesList[j].IsGroup = false;
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        try
                                        {
                                            lstVisualDuplicateImage.Add(myImagesList[j]);
                                            // `wastedSpace` is updated inside the dispatcher call,
                                            // so it only changes on the UI thread.
                                            wastedSpace += myImagesList[j].FileSize;
                                        }
                                        catch (Exception er)
                                        {
                                        }

                                    }));
                                }

                            }
                            else
                            {
                                // With `searchOption` other than 3, a pair where exactly one image
                                // has a taken date is never grouped.
                                if ((myImagesList[i].isDateTakenAvailable || myImagesList[j].isDateTakenAvailable) && searchOption != 3)
                                {
                                    continue;
                                }
                                else
                                {
                                    // Unlike the dated branch, all three measures are computed
                                    // before any threshold is checked. The fixed limits are 80 for
                                    // hash similarity, 210 matching bits and 0.80 image
                                    // similarity.
                                    hashSimilarity = CalculatedHash.Similarity(myImagesList[i].AverageHash, myImagesList[j].AverageHash);
                                    matchingBits = myImagesList[i].BrightnessHash.Zip(myImagesList[j].BrightnessHash, (a, b) => a == b).Count(eq => eq);
                                    imageSimilarity = myImagesList[i].ComparableImage.CalculateSimilarity(myImagesList[j].ComparableImage);

                                    if (hashSimilarity < 80)
                                    {
                                        continue;
                                    }
                                    if (matchingBits < 210)
                                    {
                                        continue;
                                    }
                                    if (imageSimilarity < .80)
                                    {
                                        continue;
                                    }

                                    if (!myImagesList[i].AlreadyInGroup)
                                    {
                                        GroupNo++;
                                        ImageInfo im = new ImageInfo() { IsGroup = true, GrpNumber = GroupNo, FilePath = myImagesList[i].FilePath, FileSize = myImagesList[i].FileSize, FileName = "Group: " + GroupNo.ToString() };
                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                lstVisualDuplicateImage.Add(im);
                                            }
                                            catch (Exception er)
                                            {
                                            }

                                        }));

                                        myImagesList[i].GrpNumber = GroupNo;
                                        myImagesList[i].AlreadyInGroup = true;
                                        myImagesList[i].Similarity = imageSimilarity;
                                        myImagesList[i].MatchingBits = matchingBits;
                                        myImagesList[i].HashSimilarity = hashSimilarity;
                                        myImagesList[i].ActionDone = false;
                                        myImagesList[i].IsGroup = false;
                                        myImagesList[i].creationDate = myImagesList[i].CreationDate.ToFileTime();
                                        myImagesList[i].modifiedDate = myImagesList[i].ModifiedDate.ToFileTime();

                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                lstVisualDuplicateImage.Add(myImagesList[i]);
                                            }
                                            catch (Exception er)
                                            {
                                            }

                                        }));
                                    }
                                    duplicateImages++;
                                    myImagesList[j].GrpNumber = GroupNo;
                                    myImagesList[j].AlreadyInGroup = true;
                                    myImagesList[j].Similarity = imageSimilarity;
                                    myImagesList[j].MatchingBits = matchingBits;
                                    myImagesList[j].HashSimilarity = hashSimilarity;
                                    myImagesList[j].ActionDone = false;
                                    myImagesList[j].IsGroup = false;
                                    myImagesList[j].creationDate = myImagesList[j].CreationDate.ToFileTime();
                                    myImagesList[j].modifiedDate = myImagesList[j].ModifiedDate.ToFileTime();
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        wastedSpace += myImagesList[j].FileSize;
                                        lstVisualDuplicateImage.Add(myImagesList[j]);
                                    }));
                                }
                            }
                        }
                        catch (Exception ed)
                        {
                        }
                    }
                }
                // In scan-by-image mode, only index 0 is compared, and `startScan` places the
                // source file there, so every other image is compared against that one source.
                if (scanModeOperation == ScanMode.ScanByImage)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Runs on `scanThread`. It takes the file list either from the database path or from
        /// enumerating `pm`, then passes it to the organizer or to `ReadImageData` depending on the
        /// mode. Exceptions during collection are caught, so the steps after the try block still
        /// run with whatever `myFiles` holds.
        /// </summary>
        private void startScan()
        {
            try
            {
                if (ScanModeMain == (int)(ScanMode.LightRoomClassic))
                {
                    GetFilesFromLightRoom();
                }
                else
                {
                    pm.FileSearchPattern = "*.*";
                    pm.SearchDefinedFileTypes = true;
                    pm.IgnoreRecycleBinFile = true;
                    pm.IgnoreHiddenFile = true;
                    pm.IgnoreSystemFile = true;
                    pm.IgnoreZeroBytesFile = false;
                    Enumerator = new FileEnumerator();
                    Enumerator.OnScanProgress += Enumerator_OnProgressEvent;
                    Enumerator.OnScanStop += Enumerator_OnScanStop;
                    myFiles = Enumerator.EnumerateFilesOnly(pm);
                    if (scanModeOperation == ScanMode.ScanByImage)
                    {
                        // The source image goes to index 0 because `drawList` compares only the
                        // first entry in this mode.
                        myFiles.Insert(0, new FileInfo(scanByFile));
                    }
                }
            }
            catch (Exception er)
            {
            }
            // The organizer mode hands the collected list to a background worker instead of
            // reading image data.
            if (scanModeOperation == ScanMode.ImageOrganizer)
            {
                OrganizeImages(myFiles);
            }

            if (scanModeOperation == ScanMode.SearchDuplicates || scanModeOperation == ScanMode.SearchDuplicates || scanModeOperation == ScanMode.ScanByImage || scanModeOperation == ScanMode.LightRoomClassic || scanModeOperation == ScanMode.LightRoomCC || scanModeOperation == ScanMode.MobileScan)
            {
                ReadImageData();
            }

        }

        /// <summary>
        /// Creates a new worker on each call, so the handlers are attached exactly once per worker.
        /// Progress reports and cancellation are enabled, and the file list is passed as the
        /// `DoWork` argument. A fresh worker is never busy, so the `IsBusy` check always lets it
        /// start.
        /// </summary>
        void OrganizeImages(List<FileInfo> files)
        {
            OrganizerWorker = new BackgroundWorker();
            OrganizerWorker.DoWork += new DoWorkEventHandler(OrganizerWorker_DoWork);
            OrganizerWorker.ProgressChanged += new ProgressChangedEventHandler(OrganizerWorker_ProgressChanged);
            OrganizerWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OrganizerWorker_RunWorkerCompleted);
            OrganizerWorker.WorkerReportsProgress = true;
            OrganizerWorker.WorkerSupportsCancellation = true;
            if (!OrganizerWorker.IsBusy)
            {
                OrganizerWorker.RunWorkerAsync(files);
            }
        }

        /// <summary>
        /// Detaches itself first so the next scan's subscription does not stack on this one. It
        /// then requests cancellation on each of the six workers that exists and is busy, hides the
        /// popup and re-enables the search button. `CancelAsync` only sets `CancellationPending`;
        /// each worker stops only when its own code checks that flag.
        /// </summary>
        void pv_CancelActionEventHandler(object sender, RoutedEventArgs e)
        {
            showProgress.CancelActionEventHandler -= pv_CancelActionEventHandler;
            foreach (BackgroundWorker worker in new[] { ExactMatchBackgroundLoader, FileLoadingWorker, OrganizerWorker, MoveToFolderWorker, MoveToBinWorker, PermanentDeleteLoader })
            {
                if (worker != null && worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
            pop.HidePopUp();
            EnableUI();
        }

        /// <summary>
        /// The enumerator raises this while it scans. `BeginInvoke` posts the current path and
        /// running file count to the popup without blocking the scan.
        /// </summary>
        private void Enumerator_OnProgressEvent(object sender, ScanProgressEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                showProgress.Message1 = e.CurrentPath;
                showProgress.TotalFiles = e.FileCount.ToString();
            }));
        }

        /// <summary>
        /// When enumeration stops, the current-path text is cleared and the final file count is
        /// shown.
        /// </summary>
        private void Enumerator_OnScanStop(object sender, ScanProgressEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                showProgress.Message1 = string.Empty;
                showProgress.TotalFiles = e.FileCount.ToString();
            }));
        }

        /// <summary>
        /// Both ends are inclusive, so a value exactly equal to min or max counts as inside the
        /// range.
        /// </summary>
        private bool IsBetween(double value, double min, double max)
        {
            return value >= min && value <= max;
        }

    }
}
