/*
 * Runs the window's two long background jobs: sorting image files into date-named folders, and
 * finding duplicate images either by identical content or by visual features. Organizing flows
 * from OrganizerWorker_DoWork through getDateTaken, which works out each file's target folder,
 * then to CreateDirectoryStructure, which makes the folders, and then to CopyOrMoveFiles, which
 * copies or moves each file and renames it on a name clash. Duplicate search starts in
 * ReadImageData. It picks the exact-match worker (size filter, then MD5 grouping) or the visual
 * loader (per-image hashes), and both end in the same completion handler. All work runs on
 * BackgroundWorker threads and reaches the UI only through Dispatcher calls and shared fields such
 * as filesAdded, myImagesList, lstVisualDuplicateImage, GroupNo, duplicateImages and wastedSpace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using VisualImageFinder.Common;
using VisualImageFinder.Core;
using VisualImageFinder.Model;
using VisualImageFinder.UserControls;
using EyeOpen.Imaging;
using System.Windows.Threading;

using static VisualImageFinder.Common.Functions;
using lr = VisualImageFinder.Model.LrDatabaseMapping;
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace VisualImageFinder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Organize Event

        /// <summary>
        /// Moves the display update onto the UI thread. UserState must be the string array built in
        /// getDateTaken or CopyOrMoveFiles, and only its slot 0 (the current file) is shown. The
        /// progress value is the running file counter rather than a percentage, matched to the
        /// range set from the file count.
        /// </summary>
        private void OrganizerWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var result = e.UserState as string[];
                showProgress.lblPleasewait1.Visibility = Visibility.Collapsed;
                showProgress.Message1 = result[0];
                showProgress.Message = e.ProgressPercentage.ToString();
                showProgress.progressBar1.Value = e.ProgressPercentage;
                showProgress.btnProgressClose.Visibility = Visibility.Visible;
                showProgress.lblPleasewait1.Content = "";
            }));
        }

        /// <summary>
        /// The argument must be a List&lt;FileInfo&gt;. The whole chain getDateTaken,
        /// CreateDirectoryStructure and CopyOrMoveFiles runs on this worker thread, so any
        /// exception thrown along it reaches the completion handler as e.Error.
        /// </summary>
        private void OrganizerWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            getDateTaken(e.Argument as List<FileInfo>);
        }

        /// <summary>
        /// Every outcome re-enables the UI and closes the popup on the UI thread. Only failure and
        /// success also show a message, and failure shows the exception's own text.
        /// </summary>
        private void OrganizerWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    EnableUI();
                    pop.HidePopUp();
                }));
            }
            else if (e.Error != null)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    EnableUI();
                    pop.HidePopUp();
                    CustomMessageBox.Show(this, e.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
               {
                   EnableUI();
                   pop.HidePopUp();
                   CustomMessageBox.Show(this, "Your images have been organized successfully.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Asterisk);
               }));
            }
        }

        /// <summary>
        /// Builds one ImageInfo and one DateInfo per file, in the same order, and stores them in
        /// filesAdded and a local list. The folder path saved in each ImageInfo must match the
        /// folders CreateDirectoryStructure later builds from the DateInfo list, because
        /// CopyOrMoveFiles skips any file whose destPath does not exist.
        /// </summary>
        private void getDateTaken(List<FileInfo> files)
        {
            int counter = 1;
            int totalFiles = files.Count;
            List<DateInfo> dateinfo = new List<DateInfo>();
            // Drops entries from any earlier run, so only this call's files are copied or moved at
            // the end of the chain.
            filesAdded.Clear();
            // Sets the progress range to the file count on the UI thread before the per-file
            // reports begin to arrive.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
              {
                  progressEnableScreen();
                  showProgress.minimum = 0;
                  showProgress.maximum = totalFiles;
                  showProgress.TotalFiles = totalFiles.ToString();
              }));
            }));

            foreach (FileInfo file in files)
            {
                ImageInfo _ImageInfo = new ImageInfo();
                DateInfo _DateInfo = new DateInfo();
                String[] updateProgress = new string[4];
                updateProgress[0] = file.FullName;
                updateProgress[1] = counter.ToString();
                updateProgress[3] = string.Empty;
                // Reports before the file is processed, so the display names the file currently
                // being handled. Slot 2 is left null, and the organizer's progress handler never
                // reads it.
                OrganizerWorker.ReportProgress(counter, updateProgress);
                _ImageInfo.Checked = true;
                _ImageInfo.FileName = file.Name;
                _ImageInfo.extension = file.Extension;
                _ImageInfo.FilePath = file.FullName;
                _ImageInfo.directory = file.DirectoryName;
                _ImageInfo.FileSize = file.Length;
                // Creation time is the fallback when organizeBy matches none of the three options;
                // in that case neither date field of _ImageInfo is set.
                DateTime dt = file.CreationTime;
                if (organizeBy == OrganizeBy.dateCreated)
                {
                    _ImageInfo.CreationDate = file.CreationTime;
                    dt = _ImageInfo.CreationDate;
                }
                else if (organizeBy == OrganizeBy.DateModified)
                {
                    _ImageInfo.CreationDate = file.LastWriteTime;
                    dt = _ImageInfo.CreationDate;
                }
                else if (organizeBy == OrganizeBy.DateTaken)
                {
                    // The date read from the image goes into DateTaken rather than CreationDate.
                    // If it comes back as DateTime.MinValue, the file is sent to the
                    // NoDateTakenFound folder below.
                    _ImageInfo.DateTaken = GetDateTakenFromImage(file.FullName);
                    dt = _ImageInfo.DateTaken;
                }

                // Only the date part is kept, so CreateDirectoryStructure can collapse all files
                // of one calendar day into a single DateInfo.
                _DateInfo.CreationDate = dt.Date;

                string DestPath = "";
                // DestPath stays empty when organizeAs or dateFormat matches none of the handled
                // values, and CopyOrMoveFiles then skips the file because no such folder exists.
                if (_DateInfo.CreationDate != DateTime.MinValue)
                {
                    _DateInfo.isDateTaken = true;
                    _ImageInfo.IsDate = true;
                    // For YMD the folder parts are the date's year, month and day. DMY and MDY put
                    // the day or month value into the year field, so the first folder level is
                    // named by that value. Numbers are not zero-padded: year Y with month 3 gives
                    // dest\Y\3 in the YM layout.
                    if (organizeAs == OrganizeAs.Y)
                    {
                        if (dateFormat == DateFormat.YMD)
                        {
                            _DateInfo.year = dt.Year;

                            DestPath = dest + @"\" + _DateInfo.year.ToString();
                        }
                        if (dateFormat == DateFormat.DMY)
                        {
                            _DateInfo.year = dt.Day;

                            DestPath = dest + @"\" + _DateInfo.year.ToString();
                        }
                        if (dateFormat == DateFormat.MDY)
                        {
                            _DateInfo.year = dt.Month;

                            DestPath = dest + @"\" + _DateInfo.year.ToString();
                        }
                    }
                    if (organizeAs == OrganizeAs.YM)
                    {
                        if (dateFormat == DateFormat.YMD)
                        {
                            _DateInfo.year = dt.Year;
                            _DateInfo.month = dt.Month;

                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString();
                        }
                        if (dateFormat == DateFormat.DMY)
                        {
                            _DateInfo.year = dt.Day;
                            _DateInfo.month = dt.Month;

                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString();
                        }
                        if (dateFormat == DateFormat.MDY)
                        {
                            _DateInfo.year = dt.Month;
                            _DateInfo.month = dt.Day;

                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString();
                        }
                    }
                    // The third level repeats the first two parts joined with underscores, using
                    // the pattern CreateDirectoryStructure builds for its day folder. For example,
                    // year Y, month 3 and day 7 give dest\Y\3\Y_3_7.
                    if (organizeAs == OrganizeAs.YMD)
                    {
                        if (dateFormat == DateFormat.YMD)
                        {
                            _DateInfo.year = dt.Year;
                            _DateInfo.month = dt.Month;
                            _DateInfo.day = dt.Day;
                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString() + @"\" + _DateInfo.year.ToString() + "_" + _DateInfo.month.ToString() + "_" + _DateInfo.day.ToString();
                        }
                        if (dateFormat == DateFormat.DMY)
                        {
                            _DateInfo.year = dt.Day;
                            _DateInfo.month = dt.Month;
                            _DateInfo.day = dt.Year;
                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString() + @"\" + _DateInfo.year.ToString() + "_" + _DateInfo.month.ToString() + "_" + _DateInfo.day.ToString();
                        }
                        if (dateFormat == DateFormat.MDY)
                        {
                            _DateInfo.year = dt.Month;
                            _DateInfo.month = dt.Day;
                            _DateInfo.day = dt.Year;
                            DestPath = dest + @"\" + _DateInfo.year.ToString() + @"\" + _DateInfo.month.ToString() + @"\" + _DateInfo.year.ToString() + "_" + _DateInfo.month.ToString() + "_" + _DateInfo.day.ToString();
                        }
                    }

                }
                else
                {
                    // Every file without a usable date shares this one folder.
                    // CreateDirectoryStructure creates it for any DateInfo whose isDateTaken is
                    // false.
                    DestPath = dest + @"\" + "NoDateTakenFound";
                    _DateInfo.isDateTaken = false;
                    _ImageInfo.IsDate = false;
                }

                _ImageInfo.destPath = DestPath;

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
                  {

                  }));

                // Both lists grow together, one entry per file, so grouping the DateInfo list
                // later sees every file's date.
                dateinfo.Add(_DateInfo);
                filesAdded.Add(_ImageInfo);
                counter++;
            }

            // CreateDirectoryStructure calls CopyOrMoveFiles in turn, so this call runs the rest
            // of the organize job on the same thread.
            CreateDirectoryStructure(filesAdded, dateinfo, dest);
        }

        /// <summary>
        /// Creates each folder level once per distinct calendar date. It uses the first DateInfo of
        /// each date group, since files from the same day get the same year, month and day values.
        /// A level whose month or day field is 0 gets no folder, which is how the Y and YM layouts
        /// stop at one or two levels.
        /// </summary>
        private void CreateDirectoryStructure(ObservableCollection<ImageInfo> filesAdded, List<DateInfo> dateinfo, string destPath)
        {
            int counter = 1;

            // For example, three files from one day and one file from another day give two
            // DateInfo entries, so two folder chains are checked.
            List<DateInfo> dtDirs = dateinfo.GroupBy(x => x.CreationDate).Select(x => x.First()).ToList();
            // Makes sure the root exists, so the per-date folders below can be created directly
            // under it.
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            int totalFiles = dtDirs.Count;

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
            }));

            foreach (DateInfo item in dtDirs)
            {
                if (item.isDateTaken == true)
                {
                    string year = destPath + @"\" + item.year.ToString();
                    if (!Directory.Exists(year))
                    {
                        Directory.CreateDirectory(year);
                    }

                    string month = year + @"\" + item.month.ToString();
                    if (!Directory.Exists(month))
                    {
                        if (item.month != 0)
                        {
                            Directory.CreateDirectory(month);
                        }
                    }

                    // The day path is built even when day is 0 but is created only when day is
                    // nonzero. Its name must equal the path getDateTaken built for the YMD layout.
                    string day = month + @"\" + item.year.ToString() + "_" + item.month.ToString() + "_" + item.day.ToString();
                    if (!Directory.Exists(day))
                    {
                        if (item.day != 0)
                        {
                            Directory.CreateDirectory(day);
                        }
                    }
                }
                else
                {
                    // One shared folder serves all undated files, no matter how many undated
                    // DateInfo entries the grouping produced.
                    if (!Directory.Exists(destPath + @"\" + "NoDateTakenFound"))
                    {
                        Directory.CreateDirectory(destPath + @"\" + "NoDateTakenFound");
                    }
                }
                counter++;
            }

            // Folders must exist before copying starts, because CopyOrMoveFiles acts only on files
            // whose destPath is already present.
            CopyOrMoveFiles();
        }

        /// <summary>
        /// Copies or moves each file in filesAdded into its destPath, reporting progress per file.
        /// A file whose destPath folder is missing, including the empty path left by an unhandled
        /// layout, is skipped without error. If the name is already taken in the target folder, a
        /// numbered free name is used instead. Any fileOperation value other than copy or move
        /// leaves the file in place.
        /// </summary>
        private void CopyOrMoveFiles()
        {
            int counter = 1;
            int totalFiles = filesAdded.Count;
            // Resets the progress range to the number of files to copy or move, since the date
            // pass used the same bar.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                progressEnableScreen();
                showProgress.minimum = 0;
                showProgress.maximum = totalFiles;
                showProgress.TotalFiles = totalFiles.ToString();
            }));

            foreach (ImageInfo file in filesAdded)
            {
                String[] updateProgress = new string[4];
                updateProgress[0] = file.FileName;
                updateProgress[1] = counter.ToString();
                updateProgress[3] = string.Empty;
                // Here the report carries only the file name, while the date pass reported full
                // paths.
                OrganizerWorker.ReportProgress(counter, updateProgress);

                if (Directory.Exists(file.destPath))
                {
                    string src = file.FilePath;
                    // The free name keeps the source's base name and extension. If a.jpg already
                    // exists in the folder, the file lands as a (1).jpg, then a (2).jpg, and so
                    // on.
                    string dst = GetCollisionFreeFileName(file.destPath + "\\" + file.FileName, src);

                    if (!File.Exists(dst))
                    {
                        if (fileOperation == FileOperation.copy)
                        {
                            File.Copy(src, dst);
                        }
                        else if (fileOperation == FileOperation.move)
                        {
                            // File.Move removes the source. An I/O exception here stops the loop
                            // and reaches the completion handler as e.Error, and files handled
                            // before it stay copied or moved.
                            File.Move(src, dst);
                        }
                    }
                }
                counter++;
            }

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {

            }));
        }
        #endregion

        #region Duplication Search Event

        /// <summary>
        /// Sets the four matching thresholds from a table keyed by similarityVal (90, 80, 70, 60 or
        /// 50) and number (0 to 3). Any other value of either argument leaves the current
        /// thresholds unchanged. For example, number 1 with similarityVal 90 gives
        /// minHashSimilarity 75, minMatchingBits 200, minImageSimilarity 0.80 and timeDiff 0.30.
        /// The same number with similarityVal 60 keeps 75 but lowers minMatchingBits to 190 and
        /// minImageSimilarity to 0.75.
        /// </summary>
        private void SetScanParameters(int number, int similarityVal)
        {

            // At every similarity level, timeDiff depends only on number: 0.30 for 1, 5 for 0, 60
            // for 2 and 0 for 3.
            if (similarityVal == 90)
            {
                if (number == 1)
                {
                    minHashSimilarity = 75;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.80;
                    timeDiff = 0.30;
                }
                else if (number == 0)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 220;
                    minImageSimilarity = 0.85;
                    timeDiff = 5;

                }
                else if (number == 2)
                {
                    minHashSimilarity = 85;
                    minMatchingBits = 220;
                    minImageSimilarity = 0.85;
                    timeDiff = 60;

                }
                else if (number == 3)
                {
                    minHashSimilarity = 90;
                    minMatchingBits = 230;
                    minImageSimilarity = 0.90;
                    timeDiff = 0;

                }

            }

            if (similarityVal == 80)
            {
                if (number == 1)
                {
                    minHashSimilarity = 75;
                    minMatchingBits = 190;
                    minImageSimilarity = 0.80;
                    timeDiff = 0.30;
                }
                else if (number == 0)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 215;
                    minImageSimilarity = 0.85;
                    timeDiff = 5;

                }
                else if (number == 2)
                {
                    minHashSimilarity = 85;
                    minMatchingBits = 220;
                    minImageSimilarity = 0.85;
                    timeDiff = 60;

                }
                else if (number == 3)
                {
                    minHashSimilarity = 88;
                    minMatchingBits = 225;
                    minImageSimilarity = 0.88;
                    timeDiff = 0;

                }

            }

            if (similarityVal == 70)
            {
                if (number == 1)
                {
                    minHashSimilarity = 75;
                    minMatchingBits = 190;
                    minImageSimilarity = 0.80;
                    timeDiff = 0.30;
                }
                else if (number == 0)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.85;
                    timeDiff = 5;

                }
                else if (number == 2)
                {
                    minHashSimilarity = 82;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.82;
                    timeDiff = 60;

                }
                else if (number == 3)
                {
                    minHashSimilarity = 86;
                    minMatchingBits = 215;
                    minImageSimilarity = 0.86;
                    timeDiff = 0;
                }

            }

            if (similarityVal == 60)
            {
                if (number == 1)
                {
                    minHashSimilarity = 75;
                    minMatchingBits = 190;
                    minImageSimilarity = 0.75;
                    timeDiff = 0.30;
                }
                else if (number == 0)
                {
                    minHashSimilarity = 75;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.75;
                    timeDiff = 5;

                }
                else if (number == 2)
                {
                    minHashSimilarity = 85;
                    minMatchingBits = 210;
                    minImageSimilarity = 0.85;
                    timeDiff = 60;

                }
                else if (number == 3)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.80;
                    timeDiff = 0;

                }
            }

            // Rows are not ordered across levels. At level 50, number 0 uses 80/220/0.85, which is
            // higher than level 60's 75/200/0.75 for the same number.
            if (similarityVal == 50)
            {
                if (number == 1)
                {
                    minHashSimilarity = 77;
                    minMatchingBits = 197;
                    minImageSimilarity = 0.708;
                    timeDiff = 0.30;
                }
                else if (number == 0)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 220;
                    minImageSimilarity = 0.85;
                    timeDiff = 5;

                }
                else if (number == 2)
                {
                    minHashSimilarity = 78;
                    minMatchingBits = 205;
                    minImageSimilarity = 0.78;
                    timeDiff = 60;

                }
                else if (number == 3)
                {
                    minHashSimilarity = 80;
                    minMatchingBits = 200;
                    minImageSimilarity = 0.80;
                    timeDiff = 0;

                }
            }
        }

        /// <summary>
        /// Starts the duplicate search over myFiles on a newly created BackgroundWorker. matchType
        /// 0 selects the exact-content search and any other value selects the visual feature
        /// loader; scanMode records which one ran as 0 or 1. Both workers report progress and
        /// accept cancellation.
        /// </summary>
        private void ReadImageData()
        {
            if (matchType == 0)
            {
                scanMode = 0;
                ExactMatchBackgroundLoader = new BackgroundWorker();
                ExactMatchBackgroundLoader.DoWork += new DoWorkEventHandler(ExactMatchBackgroundLoader_DoWork);
                ExactMatchBackgroundLoader.ProgressChanged += new ProgressChangedEventHandler(ExactMatchBackgroundLoader_ProgressChanged);
                ExactMatchBackgroundLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ExactMatchBackgroundLoader_RunWorkerCompleted);
                ExactMatchBackgroundLoader.WorkerReportsProgress = true;
                ExactMatchBackgroundLoader.WorkerSupportsCancellation = true;
                if (ExactMatchBackgroundLoader.IsBusy != true)
                {
                    ExactMatchBackgroundLoader.RunWorkerAsync(myFiles);
                }
            }
            else
            {
                scanMode = 1;
                FileLoadingWorker = new BackgroundWorker();
                FileLoadingWorker.WorkerReportsProgress = true;
                FileLoadingWorker.WorkerSupportsCancellation = true;
                FileLoadingWorker.DoWork += new DoWorkEventHandler(FileLoadingWorker_DoWork);
                FileLoadingWorker.ProgressChanged += new ProgressChangedEventHandler(FileLoadingWorker_ProgressChanged);
                FileLoadingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FileLoadingWorker_RunWorkerCompleted);

                if (FileLoadingWorker.IsBusy != true)
                {
                    FileLoadingWorker.RunWorkerAsync(myFiles);
                }
            }
        }


        /// <summary>
        /// Same display update as the organizer's handler: only slot 0 of UserState is shown. Later
        /// slots are ignored, even when the grouping pass fills slot 2.
        /// </summary>
        private void ExactMatchBackgroundLoader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var result = e.UserState as string[];
                showProgress.lblPleasewait1.Visibility = Visibility.Collapsed;
                showProgress.Message1 = result[0];
                showProgress.Message = e.ProgressPercentage.ToString();
                showProgress.progressBar1.Value = e.ProgressPercentage;
                showProgress.btnProgressClose.Visibility = Visibility.Visible;
                showProgress.lblPleasewait1.Content = "";
            }));
        }

        /// <summary>
        /// Finds files with identical content in three passes. It reads file details, drops files
        /// whose size no other file shares, then hashes the rest with MD5 and groups equal hashes.
        /// Groups are appended to lstVisualDuplicateImage on the UI thread as a header row followed
        /// by its members, while GroupNo, duplicateImages and wastedSpace add up the totals. In
        /// ScanByImage mode the first file is the source, and only files matching it are grouped.
        /// </summary>
        private void ExactMatchBackgroundLoader_DoWork(object sender, DoWorkEventArgs e)
        {

            int counter = 0;
            ImageInfo imageInfo;

            List<FileInfo> files = e.Argument as List<FileInfo>;
            List<ImageInfo> lstAddedImages = new List<ImageInfo>();
            int totalFiles = files.Count();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                progressEnableScreen();
                showProgress.minimum = 0;
                showProgress.maximum = totalFiles;
                showProgress.TotalFiles = totalFiles.ToString();
            }));
            int fileIndex = 0;

            foreach (FileInfo fInfo in files)
            {
                // In ScanByImage mode the first file is always kept. Any later entry whose full
                // name matches the first file's string form is skipped, so the source is not
                // listed twice.
                if (scanModeOperation == ScanMode.ScanByImage)
                {
                    if (fileIndex > 0)
                    {
                        fileIndex++;
                        if (string.Compare(fInfo.FullName, files[0].ToString()) == 0)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        fileIndex++;
                    }
                }
                // Cancellation is checked before each file in every pass. Setting e.Cancel makes
                // the completion handler clear the list.
                if (ExactMatchBackgroundLoader.CancellationPending == true)
                {
                    e.Cancel = true; return;
                }

                string[] updateProgress = new string[4];
                updateProgress[0] = fInfo.FullName;
                updateProgress[1] = counter.ToString();
                updateProgress[3] = string.Empty;
                ExactMatchBackgroundLoader.ReportProgress(counter, updateProgress);

                imageInfo = new ImageInfo();
                imageInfo.FileName = fInfo.Name;
                imageInfo.FilePath = fInfo.FullName;
                imageInfo.FileSize = fInfo.Length;
                imageInfo.FileSize = fInfo.Length;
                imageInfo.extension = fInfo.Extension;
                imageInfo.CreationDate = fInfo.CreationTime;
                // ModifiedDate takes the last access time, not the last write time.
                imageInfo.ModifiedDate = fInfo.LastAccessTime;

                lstAddedImages.Add(imageInfo);
                counter++;
            }

            // Counts files per size. Two files can only have identical content when their sizes
            // are equal, so sizes seen once are removed before any hashing. For example, sizes
            // 100, 100 and 250 bytes keep only the two 100-byte files.
            Hashtable htSize = new Hashtable();

            foreach (ImageInfo file in lstAddedImages)
            {
                if (!htSize.Contains(file.FileSize))
                {
                    htSize.Add(file.FileSize, 1);
                }
                else
                {
                    htSize[file.FileSize] = Convert.ToInt32(htSize[file.FileSize]) + 1;
                }
            }
            List<long> lstUniqueFileSizes = new List<long>();

            foreach (DictionaryEntry entry in htSize)
            {
                if (Convert.ToInt32(entry.Value) == 1)
                {
                    lstUniqueFileSizes.Add(Convert.ToInt64(entry.Key));
                }
            }

            for (int i = 0; i <= lstAddedImages.Count - 1; i++)
            {
                if (!lstUniqueFileSizes.Contains(lstAddedImages[i].FileSize))
                {
                    // Appends to the shared myImagesList field and keeps the original file order,
                    // which the source check below relies on.
                    myImagesList.Add(lstAddedImages[i]);
                }
            }
            lstAddedImages.Clear();
            // If the size filter dropped the source, or the source is not first in the list,
            // nothing can be matched against it. The list is then emptied and the search ends with
            // no groups.
            if (scanModeOperation == ScanMode.ScanByImage && (myImagesList.Count == 0 || myImagesList[0].FilePath != files[0].FullName))
            {
                myImagesList.Clear();
            }

            // Resizes the progress range to the files that survived the size filter, since only
            // they are hashed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                showProgress.minimum = 0;
                showProgress.maximum = myImagesList.Count;
                showProgress.TotalFiles = myImagesList.Count.ToString();
            }));

            int count = 0;
            foreach (ImageInfo imginfo in myImagesList)
            {
                if (ExactMatchBackgroundLoader.CancellationPending == true)
                {
                    e.Cancel = true; return;
                }

                string[] updateProgress = new string[4];
                updateProgress[0] = imginfo.FileName;
                updateProgress[1] = count.ToString();
                updateProgress[3] = string.Empty;
                ExactMatchBackgroundLoader.ReportProgress(count, updateProgress);

                // Hashes are stored as Base64 text so that equality can be tested with a plain
                // string comparison.
                imginfo.MD5HashCode = Convert.ToBase64String(Functions.GetMD5HashFromFile(imginfo.FilePath));
                count++;
            }

            int processed = 0;

            // Compares each entry with every later one; the Count - 1 bound leaves out the last
            // entry, which has no later partner. An entry with IsProcessed 0 counts as already
            // grouped and starts no comparison. The first match for entry i creates a header and
            // adds i, which sets i's IsProcessed to 0, so further matches add only j. For example,
            // three identical 2 MB files give one group, and duplicateImages grows by 2 and
            // wastedSpace by 4 MB.
            for (int i = 0; i < myImagesList.Count - 1; i++)
            {
                if (ExactMatchBackgroundLoader.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
                if (myImagesList[i].IsProcessed != 0)
                {
                    for (int j = i + 1; j < myImagesList.Count; j++)
                    {

                        if (myImagesList[i].MD5HashCode.Equals(myImagesList[j].MD5HashCode))
                        {
                            if (myImagesList[i].IsProcessed != 0)
                            {
                                GroupNo++;
                                String[] updateProgress = new string[4];
                                updateProgress[0] = myImagesList[i].FileName;
                                updateProgress[1] = processed.ToString();
                                updateProgress[2] = myImagesList.Count().ToString();
                                ExactMatchBackgroundLoader.ReportProgress(processed, updateProgress);
                                ImageInfo groupRow = new ImageInfo { IsGroup = true, GrpNumber = GroupNo, FilePath = myImagesList[i].FilePath, FileSize = myImagesList[i].FileSize };
                                // The header row carries the group number as its display name and
                                // the first member's path and size.
                                groupRow.FileName = string.Format("Group: {0}", groupRow.GrpNumber.ToString());

                                // Invoke waits for the UI thread, so the closure adds the current
                                // entry before the loop moves on. Any exception raised while
                                // adding is swallowed.
                                this.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    try
                                    {
                                        lstVisualDuplicateImage.Add(groupRow);
                                    }
                                    catch (Exception)
                                    { }
                                }));

                                myImagesList[i].Checked = false;
                                myImagesList[i].GrpNumber = GroupNo;
                                // The dates are also stored as Windows file-time numbers in the
                                // lower-case fields.
                                myImagesList[i].creationDate = myImagesList[i].CreationDate.ToFileTime();
                                myImagesList[i].modifiedDate = myImagesList[i].ModifiedDate.ToFileTime();
                                myImagesList[i].AlreadyInGroup = true;
                                myImagesList[i].IsProcessed = 0;
                                myImagesList[i].FileSize = myImagesList[i].FileSize;
                                myImagesList[i].ActionDone = false;
                                myImagesList[i].IsGroup = false;

                                this.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    try
                                    {
                                        lstVisualDuplicateImage.Add(myImagesList[i]);
                                    }
                                    catch (Exception)
                                    { }
                                }));
                            }
                            // Every later match counts as one duplicate and adds its size to
                            // wastedSpace; the group's first file is not counted.
                            duplicateImages++;
                            myImagesList[j].GrpNumber = GroupNo;
                            myImagesList[j].AlreadyInGroup = true;
                            myImagesList[j].IsProcessed = 0;
                            myImagesList[j].creationDate = myImagesList[j].CreationDate.ToFileTime();
                            myImagesList[j].modifiedDate = myImagesList[j].ModifiedDate.ToFileTime();
                            myImagesList[j].ActionDone = false;
                            myImagesList[j].IsGroup = false;
                            myImagesList[j].Checked = false;

                            wastedSpace += myImagesList[j].FileSize;

                            this.Dispatcher.Invoke(new System.Action(() =>
                            {
                                try
                                {
                                    lstVisualDuplicateImage.Add(myImagesList[j]);
                                }
                                catch (Exception)
                                { }

                            }));

                        }
                    }
                }
                processed++;
                // In ScanByImage mode only the source at index 0 is compared, so the loop stops
                // after its first pass.
                if (scanModeOperation == ScanMode.ScanByImage)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Shared completion handler for both duplicate searches. Cancellation clears the list, and
        /// an error re-enables the UI and shows the message. Otherwise, when lvImages exists, the
        /// results are bound to the list view: a summary popup appears if any row exists, and the
        /// popup is closed if none does. The figures shown come from the shared counters updated
        /// during the search.
        /// </summary>
        private void ExactMatchBackgroundLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    ClearList();
                }));
            }
            else if (e.Error != null)
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    EnableUI();
                    pop.HidePopUp();
                    CustomMessageBox.Show(this, e.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }
            else if (lvImages != null)
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    EnableUI();
                    btnSearch.IsEnabled = true;
                    lvImages.ItemsSource = lstVisualDuplicateImage;
                    // The default view is shared with the list view bound to the same collection,
                    // so sorting or filtering through it changes what is displayed.
                    view = (CollectionView)CollectionViewSource.GetDefaultView(lstVisualDuplicateImage);
                    if (lvImages.Items.Count > 0)
                    {
                        txtTotalDuplicates.Text = "Duplicate Images (" + duplicateImages + ")";
                        txtTotalGroups.Text = "Total Groups (" + GroupNo + ")";
                        txtWastedSpace.Text = "Wasted Space (" + Functions.BytesToString(wastedSpace) + ")";

                        Result result = new Result(duplicateImages.ToString(), GroupNo.ToString(), Functions.BytesToString(wastedSpace));
                        // Cancelling the summary popup only hides it, and the results stay in the
                        // list.
                        result.CancelActionEventHandler += new RoutedEventHandler(result_CancelActionEventHandler);

                        pop.ShowPopUpWithContent(result);

                        btnClearList.IsEnabled = true;
                        btnSelectionOption.IsEnabled = true;

                        if (scanModeOperation == ScanMode.ScanByImage)
                        {

                            CustomMessageBox.Show(this, "The first image in the results is the image you added as the source image.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        pop.HidePopUp();
                    }
                }));
            }
            else
            {
                pop.HidePopUp();
            }
        }

        void result_CancelActionEventHandler(object sender, RoutedEventArgs e)
        {
            pop.HidePopUp();
        }

        #endregion

        #region Visual Duplicate Finder File Loading Event

        /// <summary>
        /// Unlike the other progress handlers, this one also reads slot 2 as the total file count.
        /// Every report sent through FileLoadingWorker must therefore fill slot 2, as
        /// getImageDetail does.
        /// </summary>
        private void FileLoadingWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var result = e.UserState as string[];
                showProgress.TotalFiles = result[2];
                showProgress.lblPleasewait1.Visibility = Visibility.Collapsed;
                showProgress.Message1 = result[0];
                showProgress.Message = e.ProgressPercentage.ToString();
                showProgress.btnProgressClose.Visibility = Visibility.Visible;
                showProgress.progressBar1.Value = e.ProgressPercentage;
                showProgress.lblPleasewait1.Content = "";
            }));
        }

        /// <summary>
        /// Loads visual features for each file through getImageDetail, then calls drawList unless
        /// cancellation was requested. In ScanByImage mode the first file is kept and later entries
        /// with the same full path are removed. Each file gets its list index as file_id, so ids
        /// follow the filtered order.
        /// </summary>
        private void FileLoadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<FileInfo> files = e.Argument as List<FileInfo>;
            if (scanModeOperation == ScanMode.ScanByImage)
            {
                files = files.Where((file, index) => index == 0 || file.FullName != files[0].FullName).ToList();
            }
            // getImageDetail reports through LightRoomWorker, so pointing it at this worker sends
            // progress to FileLoadingWorker_ProgressChanged.
            LightRoomWorker = FileLoadingWorker;
            getImageDetail(files.Select((file, index) => new lightRoomItems { file_id = index, file_path = file.FullName }).ToList());
            // Cancellation is checked only after all files are loaded, because the loading loop
            // does not check it.
            if (FileLoadingWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            drawList();
        }

        private void FileLoadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reuses the exact-match handler, so both search types end with the same UI updates
            // and summary.
            ExactMatchBackgroundLoader_RunWorkerCompleted(sender, e);
        }

        /// <summary>
        /// Returns dst when no file exists there. Otherwise it tries "name (1)", "name (2)" and so
        /// on in dst's folder until a free name is found. The base name and extension come from
        /// src, not from dst.
        /// </summary>
        private string GetCollisionFreeFileName(string dst, string src)
        {
            string folder = System.IO.Path.GetDirectoryName(dst);
            string name = System.IO.Path.GetFileNameWithoutExtension(src);
            string extension = System.IO.Path.GetExtension(src);
            string free = dst;
            for (int number = 1; File.Exists(free); number++)
            {
                free = System.IO.Path.Combine(folder, name + " (" + number + ")" + extension);
            }
            return free;
        }

        /// <summary>
        /// Reads size, dates, dimensions and three image fingerprints for each item, and appends an
        /// ImageInfo to myImagesList. Any exception for a file, such as an unreadable or non-image
        /// file, skips that file silently. counter advances only on success, so progress values
        /// count loaded files.
        /// </summary>
        ObservableCollection<ImageInfo> getImageDetail(List<lightRoomItems> items)
        {
            int counter = 0;
            int totalFiles = items.Count();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                progressEnableScreen();
                showProgress.minimum = 0;
                showProgress.maximum = totalFiles;
            }));

            foreach (var file in items)
            {
                try
                {
                    ImageInfo info = new ImageInfo();

                    FileInfo fInfo = new FileInfo(file.file_path);
                    string[] updateProgress = new string[4];
                    updateProgress[0] = fInfo.FullName;
                    updateProgress[1] = counter.ToString();
                    updateProgress[2] = items.Count().ToString();
                    LightRoomWorker.ReportProgress(counter, updateProgress);

                    info.FileId = file.file_id;
                    info.FileName = fInfo.Name;
                    info.FilePath = fInfo.FullName;
                    info.FileSize = fInfo.Length;
                    info.Checked = false;
                    info.extension = System.IO.Path.GetExtension(fInfo.FullName);
                    // A DateTime.MinValue result from GetDateTakenFromImage is taken to mean no
                    // date-taken value is available.
                    info.TakenDate = GetDateTakenFromImage(fInfo.FullName);
                    if (info.TakenDate == DateTime.MinValue)
                        info.isDateTakenAvailable = false;
                    else
                        info.isDateTakenAvailable = true;

                    info.ModifiedDate = fInfo.LastAccessTime;
                    info.CreationDate = fInfo.CreationTime;

                    if (fInfo.Length > 261934)
                    {
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fInfo.FullName))
                        {
                            info.Height = image.Height;
                            info.Width = image.Width;
                            // Casting to long before multiplying keeps large images from
                            // overflowing int. For example, 50000 × 50000 pixels is 2.5 billion,
                            // which is above int's maximum.
                            info.resolution = (long)(info.Height) * (long)(info.Width);
                            // The thumbnail is 80 pixels wide, and its height is 60 × height /
                            // width in integer math, so a 4000 × 3000 image gives 80 × 45. The
                            // average hash, the brightness hash and a 16 × 16 copy for
                            // ComparableImage are all derived from it.
                            System.Drawing.Image thumbnail = image.GetThumbnailImage(80, 60 * image.Height / image.Width, null, IntPtr.Zero);
                            info.AverageHash = CalculatedHash.AverageHash(thumbnail);
                            info.BrightnessHash = CalculatedHash.GetHash(new Bitmap(thumbnail));

                            info.ComparableImage = new EyeOpen.Imaging.ComparableImage(new Bitmap(thumbnail, 16, 16));
                            thumbnail.Dispose();
                        }
                    }
                    else
                    {
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fInfo.FullName))
                        {
                            info.Height = image.Height;
                            info.Width = image.Width;
                            info.resolution = (long)(info.Height) * (long)(info.Width);
                            System.Drawing.Image thumbnail = image.GetThumbnailImage(80, 60 * image.Height / image.Width, null, IntPtr.Zero);
                            info.AverageHash = CalculatedHash.AverageHash(thumbnail);
                            info.BrightnessHash = CalculatedHash.GetHash(new Bitmap(thumbnail));

                            info.ComparableImage = new EyeOpen.Imaging.ComparableImage(new Bitmap(thumbnail, 16, 16));
                            thumbnail.Dispose();
                        }
                    }

                    myImagesList.Add(info);

                    counter++;
                }
                catch (Exception)
                {
                }
            }

            // Returns the shared field itself, so the result also includes any entries already in
            // myImagesList before this call.
            return myImagesList;
        }
        #endregion
    }
}
