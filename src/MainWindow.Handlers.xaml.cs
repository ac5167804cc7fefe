/*
 * Event handlers and helpers for the main window. They cover selection presets over the duplicate
 * list, file actions on checked entries, restoring moved files from history, switching scan modes,
 * organizer options and the list's context menu. lstVisualDuplicateImage is the shared state: it
 * holds group header entries (IsGroup) and member entries with the same GrpNumber, and the code
 * reads and writes their Checked and ActionDone flags. Long operations change those flags on
 * BackgroundWorker threads, and lvImages.Items.Refresh runs in each completion handler so the list
 * shows the new values. Every dialog is shown in the single pop host, and the file-action and
 * restore workers share the showProgress view and RestoreWorker_ProgressChanged.
 */
using CustomEnumerator;
using EyeOpen.Imaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VisualImageFinder.AppSettings;
using VisualImageFinder.Common;
using VisualImageFinder.Core;
using VisualImageFinder.Helper;
using VisualImageFinder.Model;
using VisualImageFinder.UserControls;
namespace VisualImageFinder
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Checks every duplicate in each group except the one with the smallest creationDate, and
        /// leaves groups whose header has ActionDone set as they are. It walks
        /// lstVisualDuplicateImage in order and keeps the oldest item of the current group in
        /// OriginalItem and originalDate.
        /// </summary>
        private void oldestCreated1()
        {
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            Int64 originalDate = Int64.MaxValue;
            try
            {
                // The list is updated on the worker thread. The list view refresh and re-enable
                // happen in RunWorkerCompleted, which raises on the UI thread that started the
                // worker.
                using (BackgroundWorker workerWait = new BackgroundWorker())
                {
                    // The one-based counter i lets the loop detect the final entry, because no
                    // later group change will close the last group.
                    workerWait.DoWork += delegate (object s, DoWorkEventArgs d)
                    {
                        int i = 0;
                        bool actionDone = false;
                        foreach (ImageInfo info in lstVisualDuplicateImage)
                        {
                            i++;
                            // A header only records whether its group is already handled. The
                            // member entries that follow read that value before being checked.
                            if (info.IsGroup)
                            {
                                actionDone = info.ActionDone;
                            }
                            else
                            {
                                // Items in handled groups, and items already acted on, keep their
                                // Checked state.
                                if (!actionDone)
                                {
                                    if (!info.ActionDone)
                                    {
                                        info.Checked = true;
                                    }
                                }
                                // A new GrpNumber closes the previous group: the first item in
                                // that group with the tracked oldest date is unchecked. Tracking
                                // then restarts with the current item, which needs no comparison
                                // because it is the first member of the new group. For example,
                                // dates 5, 3, 3 end with date 3, so the second item (the first
                                // with 3) is unchecked.
                                if (OriginalItem != null && OriginalItem.GrpNumber != info.GrpNumber)
                                {
                                    (from j in lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && !j.IsGroup) where j.creationDate == originalDate select j).FirstOrDefault().Checked = false;
                                    OriginalItem = info;
                                    originalDate = info.creationDate;
                                }
                                else if (info.creationDate <= originalDate)
                                {
                                    originalDate = info.creationDate;
                                    OriginalItem = info;
                                }
                                // Closes the last group. This runs only when the final entry is a
                                // member rather than a header, and only once some date has been
                                // recorded.
                                if (i == lstVisualDuplicateImage.Count && originalDate != Int64.MaxValue)
                                {
                                    (from j in lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && !j.IsGroup) where j.creationDate == originalDate select j).FirstOrDefault().Checked = false;
                                }
                            }
                        }

                    };
                    // On failure, the error message is shown and the list is re-enabled. The flags
                    // already changed before the exception stay as they are.
                    workerWait.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs c)
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;

                        }
                        HideLoading();
                        lvImages.Items.Refresh();

                        lvImages.IsEnabled = true;

                    };
                    // RunWorkerAsync returns at once, so the catch below only sees failures raised
                    // while setting up the worker. Failures inside DoWork arrive in c.Error.
                    workerWait.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
   
        /// <summary>
        /// Clears Checked on every entry, headers included, on a worker thread. The work runs only
        /// when the list view has rows.
        /// </summary>
        private void UnSelectAll()
        {
            ShowLoading();
            if (lvImages.Items.Count > 0)
            {
                try
                {
                    BackgroundWorker workerWait = new BackgroundWorker();
                    workerWait.DoWork += delegate (object s, DoWorkEventArgs d)
                    {
                
                        foreach (ImageInfo info in lstVisualDuplicateImage)
                        {
                            info.Checked = false;
                        }
             

                    };
                    workerWait.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs c)
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;

                        }
                        HideLoading();
                        // Nothing is checked afterwards, so the action button is disabled until
                        // something is selected again.
                        btnSelectAction.IsEnabled = false;
                        lvImages.Items.Refresh();

                    };
                    workerWait.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    HideLoading();
                    SetFormActive();
                    CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Sets Checked on every entry, headers included. ActionMenu_Click later filters headers
        /// out, so only files are acted on.
        /// </summary>
        private void SelectAll()
        {
            ShowLoading();
            if (lvImages.Items.Count > 0)
            {
                try
                {
                    BackgroundWorker workerWait = new BackgroundWorker();
                    workerWait.DoWork += delegate (object s, DoWorkEventArgs d)
                    {


                        foreach (ImageInfo info in lstVisualDuplicateImage)
                        {
                            info.Checked = true;
                        }
                   
                    };
                    workerWait.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs c)
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;

                        }
                        HideLoading();
                        lvImages.Items.Refresh();

                    };
                    workerWait.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    HideLoading();
                    SetFormActive();
                    CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Opens the button's context menu on a plain click. PlacementTarget makes the menu appear
        /// at the button instead of at the mouse.
        /// </summary>
        private void btnSelectAction_Click(object sender, RoutedEventArgs e)
        {
            btnSelectAction.ContextMenu.PlacementTarget = btnSelectAction;
            btnSelectAction.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Applies move-to-folder, recycle or permanent delete to the checked files on a worker
        /// thread. It shows progress and marks each file and its group as done when the file
        /// succeeds.
        /// </summary>
        private void ActionMenu_Click(object sender, RoutedEventArgs e)
        {
            // The target list is fixed here. Headers and files already handled are excluded, so a
            // file is never acted on twice.
            List<ImageInfo> items = lstVisualDuplicateImage.Where(item => item.Checked && !item.IsGroup && !item.ActionDone).ToList();
            if (items.Count == 0)
            {
                CustomMessageBox.Show(win, "Please select the files first.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Wait(0) does not block. If another action holds the semaphore, the click returns
            // silently. Every path below that does not start the worker must call Release itself.
            if (!_lockMoveButton.Wait(0))
            {
                return;
            }

            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            string folder = "";
            Func<string, bool> operation = null;
            // The menu item's Name selects the operation. An unmatched name, a cancelled folder
            // picker or a No answer leaves operation null.
            string selection = ((MenuItem)sender).Name;
            if (selection == "mnuMoveToFolder")
            {
                // getDestinationPath returns an empty string when the picker is cancelled. That
                // value also decides later whether a history record is written.
                folder = getDestinationPath();
                if (folder != "")
                {
                    // The worker is kept in a field that matches the chosen action, next to the
                    // Restore and PermanentDelete workers.
                    MoveToFolderWorker = worker;
                    operation = path => MoveFileToFolder(path, folder);
                }
            }
            else if (selection == "mnuMoveToBin")
            {
                MoveToBinWorker = worker;
                // Sends the file to the Recycle Bin through the Visual Basic file system API,
                // which only shows its own UI for errors.
                operation = path =>
                {
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    return true;
                };
            }
            else if (selection == "mnuDeletePermanently")
            {
                if (CustomMessageBox.Show(win, "Delete the selected files permanently? They cannot be restored.", "PictureEcho", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    PermanentDeleteLoader = worker;
                    operation = path =>
                    {
                        File.Delete(path);
                        return true;
                    };
                }
            }
            // No operation was chosen, so the semaphore taken above is given back before
            // returning.
            if (operation == null)
            {
                _lockMoveButton.Release();
                return;
            }

            worker.DoWork += (s, d) =>
            {
                List<string> done = new List<string>();
                // Cancellation is checked before each file, so a cancel stops after the current
                // file finishes.
                for (int i = 0; i < items.Count && !worker.CancellationPending; i++)
                {
                    // The value reported is the one-based position, and the path goes in a string
                    // array. RestoreWorker_ProgressChanged reads element 0 as the message. With 3
                    // files the bar goes 1, 2, 3 against a maximum of 3.
                    worker.ReportProgress(i + 1, new string[] { items[i].FilePath });
                    try
                    {
                        // A missing file, a false result (for example, a name collision when
                        // moving) or any exception skips the file without a message. The file
                        // stays checked and not done.
                        if (!File.Exists(items[i].FilePath) || !operation(items[i].FilePath))
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    done.Add(items[i].FilePath);
                    items[i].ActionDone = true;
                    items[i].Checked = false;
                    // Marks the file's group header as done so that selection presets leave the
                    // group alone. First throws if no header has this GrpNumber, which ends the
                    // loop and reaches c.Error.
                    lstVisualDuplicateImage.First(group => group.IsGroup && group.GrpNumber == items[i].GrpNumber).ActionDone = true;
                }
                // Only moves are recorded in history, with the destination folder and the paths
                // that moved. The restore handlers later use this record to move the files back.
                if (folder != "" && done.Count > 0)
                {
                    new HistoryManager().writeXML(folder, done);
                }
            };
            worker.ProgressChanged += RestoreWorker_ProgressChanged;
            // Completion releases the semaphore first, so a new action can start even when the
            // worker failed. It then closes the progress popup and refreshes the rows to show the
            // changed flags.
            worker.RunWorkerCompleted += (s, c) =>
            {
                _lockMoveButton.Release();
                pop.HidePopUp();
                lvImages.Items.Refresh();
                if (c.Error != null)
                {
                    CustomMessageBox.Show(win, c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };

            // The shared progress view is set up with a maximum equal to the number of targets,
            // matching the one-based progress values reported above.
            showProgress.CancelActionEventHandler += pv_CancelActionEventHandler;
            progressEnableScreen();
            showProgress.minimum = 0;
            showProgress.maximum = items.Count;
            showProgress.TotalFiles = items.Count.ToString();
            pop.ShowPopUpWithContent(showProgress);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Moves a file into folder under its own name. It returns false without overwriting when a
        /// file of that name already exists. Other File.Move failures throw and are treated by the
        /// caller as a skipped file.
        /// </summary>
        private bool MoveFileToFolder(string path, string folder)
        {
            string target = Path.Combine(folder, Path.GetFileName(path));
            if (File.Exists(target))
            {
                return false;
            }
            File.Move(path, target);
            return true;
        }

        private void btnSelectionOption_Click(object sender, RoutedEventArgs e)
        {
            btnSelectionOption.ContextMenu.PlacementTarget = btnSelectionOption;
            btnSelectionOption.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Runs the selection preset named by the clicked menu item, or opens the custom selector
        /// popup.
        /// </summary>
        private void SelectionMenu_Click(object sender, RoutedEventArgs e)
        {
            string selection = ((MenuItem)sender).Name;
            if (selection == "mnuSelectAll")
            {
                SelectAll();
            }
            else if (selection == "mnuUnselectAll")
            {
                UnSelectAll();
            }
            else if (selection == "mnuExceptLargest")
            {
                SelectAllExceptMostLargestSize();
            }
            else if (selection == "mnuExceptSmallest")
            {
                SelectAllExceptMostSmallestSize();
            }
            else if (selection == "mnuExceptNewest")
            {
                RecentCreated();
            }
            else if (selection == "mnuExceptOldest")
            {
                oldestCreated();
            }
            else if (selection == "mnuExceptHighestResolution")
            {
                SelectAllExceptHighestResolution();
            }
            else if (selection == "mnuExceptLowestResolution")
            {
                SelectAllExceptLowestResolution();
            }
            else if (selection == "mnuCustomSelection")
            {
                CustomSelector customSelector = new CustomSelector();
                customSelector.CancelActionEventHandler += new RoutedEventHandler(CustomSelector_CloseDialog);
                customSelector.ProcessSelectionEventHandler += new RoutedEventHandler(CustomSelector_ProcessSelectionEventHandler);
                pop.ShowPopUpWithContent(customSelector);
            }
            // This runs right after the dispatch. Presets that use a worker may still be running
            // at this point.
            EnableAfterOperation();
        }

        private void btnClearList_Click(object sender, RoutedEventArgs e)
        {
            ClearPreview();
            ClearList();
        }

        private void ChkShowImagePriview_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, and comparing with true turns an indeterminate state into
            // false.
            IsPreviewChecked = ChkShowImagePriview.IsChecked == true;
            ClearPreview();
        }

        /// <summary>
        /// Shows the selected file in the preview pane when previews are on. Headers, missing files
        /// and files that cannot be decoded leave the pane cleared.
        /// </summary>
        private void lvImages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearPreview();
            ImageInfo item = lvImages.SelectedItem as ImageInfo;
            if (!IsPreviewChecked || item == null || item.IsGroup || !File.Exists(item.FilePath))
            {
                return;
            }
            try
            {
                System.Windows.Media.Imaging.BitmapImage picture = new System.Windows.Media.Imaging.BitmapImage();
                using (FileStream stream = File.OpenRead(item.FilePath))
                {
                    picture.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the stream can be closed
                    // at the end of the using block without locking the file or emptying the
                    // bitmap.
                    picture.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    picture.StreamSource = stream;
                    picture.EndInit();
                }
                imgPreview.Source = picture;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds scan sources. In catalog mode it picks one catalog file. In other modes it opens
        /// the folder picker popup.
        /// </summary>
        private void btnIncludeDir_Click(object sender, RoutedEventArgs e)
        {
            if (scanModeOperation == ScanMode.LightRoomClassic)
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Lightroom Catalog|*.lrcat" };
                if (dialog.ShowDialog() == true)
                {
                    // The chosen catalog is saved in settings and replaces any earlier entry, so
                    // the list always holds exactly one catalog path.
                    Settings.Default.externalPath = dialog.FileName;
                    lstBoxAddPath.Items.Clear();
                    lstBoxAddPath.Items.Insert(0, dialog.FileName);
                    lstBoxAddPath.SelectedIndex = 0;
                }
                return;
            }
            // Folder modes show the path list instead of the file list that scan-by-image uses.
            lstBoxAddPath.Visibility = Visibility.Visible;
            lstBoxAddFile.Visibility = Visibility.Collapsed;
            if (scanModeOperation == ScanMode.ScanByImage)
            {
                select = Selected.file;
            }
            // Each folder picked in the dialog is passed to setPath in turn before the popup
            // closes.
            OpenFIleDialogue folderDialogue = new OpenFIleDialogue();
            folderDialogue.CancelActionEventHandler += (s, a) => pop.HidePopUp();
            folderDialogue.RegisterActionEventHandler += (s, a) =>
            {
                foreach (string folder in folderDialogue.selectedFolderPaths)
                {
                    setPath(folder);
                }
                pop.HidePopUp();
            };
            pop.ShowPopUpWithContent(folderDialogue);
        }

        private void btnMoreSetting_Click(object sender, RoutedEventArgs e)
        {
            preferences.Preferences preferencesView = new preferences.Preferences();
            preferencesView.CancelActionEventHandler += (s, a) => pop.HidePopUp();
            pop.ShowPopUpWithContent(preferencesView);
        }

        /// <summary>
        /// Registered installations go straight to the registration view. Otherwise the trial
        /// notice is shown first, and its register action leads to the same view.
        /// </summary>
        private void Registered_Click(object sender, RoutedEventArgs e)
        {
            if (AppManager.IsAppLocalRegistered() || AppManager.IsAppRegistered())
            {
                ShowRegister();
                return;
            }
            TrialLimitation trial = new TrialLimitation();
            trial.CancelActionEventHandler += (s, a) => pop.HidePopUp();
            trial.RegisterActionEventHandler += (s, a) => ShowRegister();
            pop.ShowPopUpWithContent(trial);
        }

        /// <summary>
        /// Cancel closes the popup and refreshes the label. A successful register action only
        /// refreshes the label and leaves the popup open.
        /// </summary>
        private void ShowRegister()
        {
            Register register = new Register();
            register.CancelActionEventHandler += (s, a) =>
            {
                pop.HidePopUp();
                UpdateRegisteredText();
            };
            register.RegisterActionEventHandler += (s, a) => UpdateRegisteredText();
            pop.ShowPopUpWithContent(register);
        }

        /// <summary>
        /// The label reflects either the local or the other registration check.
        /// </summary>
        private void UpdateRegisteredText()
        {
            Registered.Content = (AppManager.IsAppLocalRegistered() || AppManager.IsAppRegistered()) ? "Registered" : "Register Now";
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.CancelActionEventHandler += (s, a) => pop.HidePopUp();
            pop.ShowPopUpWithContent(about);
        }


  
        /// <summary>
        /// Marking the event handled stops the context menu from opening while the list is empty.
        /// </summary>
        private void ListViewFiles_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (lvImages.Items.Count == 0)
                e.Handled = true;

        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
             HistoryDetail history = new HistoryDetail();
             history.CancelActionEventHandler += new RoutedEventHandler(historyDetail_CancelActionEventHandler);

            pop.ShowPopUpWithContent(history);

            history.RegisterActionEventHandler += new RoutedEventHandler(historyDetail_RegisterActionEventHandler);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Help help = new Help();
            help.CancelActionEventHandler += new RoutedEventHandler(help_CancelActionEventHandler);
            pop.ShowPopUpWithContent(help);
        }
        void help_CancelActionEventHandler(object sender, RoutedEventArgs e)
        {
            pop.HidePopUp();
        }
        /// <summary>
        /// Restores a history record by moving its files from the recorded folder back to their
        /// original paths.
        /// </summary>
        void historyDetail_RegisterActionEventHandler(object sender, RoutedEventArgs e)
        {
            HistoryDetail history = sender as HistoryDetail;
            // "N" makes the handler return without doing anything. "A" means the record is already
            // restored, per the message below.
            if (history.DestPath == "N")
                return;
            if (history.DestPath == "A")
            {
                CustomMessageBox.Show(win, "Data has already been restored.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            if (!Directory.Exists(history.DestPath))
            {
                CustomMessageBox.Show(win, "The source folder has been modified or deleted. The operation cannot be performed.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            
            MessageBoxResult result= CustomMessageBox.Show(win, "Do you wish to restore your pictures? Files deleted/modified recently will not be restored.", "BriveTia", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The record is updated before the restore starts. The files are moved only after
                // this, on the worker.
                history.UpdateNode(history.CurrentFile);
                pop.HidePopUp();

                pop.ShowPopUpWithContent(showProgress);

                // Invoking an empty delegate at Background priority blocks until the dispatcher
                // has processed queued work of higher priority, so the progress popup can render
                // before the restore begins.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() =>
                {
                }));
                StartRestoreProcess(history.DestPath, history.paths);
            }

        }
        /// <summary>
        /// Packs the folder and the file list into an object array, which RestoreWorker_DoWork
        /// unpacks by position (0 is the folder, 1 is the list).
        /// </summary>
        private void StartRestoreProcess(string dest, List<string> files)
        {
            Object[] obj = new Object[]{
                dest,
                files
            };

            RestoreWorker = new BackgroundWorker();
            RestoreWorker.DoWork += new DoWorkEventHandler(RestoreWorker_DoWork);
            RestoreWorker.ProgressChanged += new ProgressChangedEventHandler(RestoreWorker_ProgressChanged);
            RestoreWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RestoreWorker_RunWorkerCompleted);
            RestoreWorker.WorkerReportsProgress = true;
            RestoreWorker.WorkerSupportsCancellation = true;

            if (!RestoreWorker.IsBusy)
            {
                RestoreWorker.RunWorkerAsync(obj);
            }
        }
        /// <summary>
        /// Shared by the restore and file-action workers. It shows the path in element 0 of
        /// UserState, and it shows ProgressPercentage both as text and as the bar value, so the
        /// value is a file count, not a percentage.
        /// </summary>
        void RestoreWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                string[] state = (string[])e.UserState;

                showProgress.lblPleasewait1.Visibility = Visibility.Collapsed;
                showProgress.Message1 = state[0];
                showProgress.Message = e.ProgressPercentage.ToString();
                showProgress.progressBar1.Value = e.ProgressPercentage;
                showProgress.btnProgressClose.Visibility = System.Windows.Visibility.Visible;

                showProgress.lblPleasewait1.Content = "";

            }));



        }
        /// <summary>
        /// Moves each listed file back from the destination folder to its original path, reporting
        /// progress and stopping on cancel or when the folder disappears.
        /// </summary>
        void RestoreWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            
            int i = 0;
            Object[] args = (Object[])e.Argument;

            string dest = args[0].ToString();

            // Both marker values end the run as cancelled, which closes the popup without a
            // message.
            if (dest == "N")
            {
                e.Cancel = true;
                return;
            }

            if (dest == "A")
            {
                e.Cancel = true;
                return;
            }


            
            List<string> files = (List<string>)args[1];

            // The progress bar limits are set through the dispatcher because this method runs on
            // the worker thread.
            int totalFiles = files.Count();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                progressEnableScreen();
                showProgress.minimum = 0;
                showProgress.maximum = totalFiles;
                showProgress.TotalFiles = totalFiles.ToString();
            }));

            foreach (string pic in files)
            {
                if (RestoreWorker.CancellationPending)
                {

                    e.Cancel = true;
                    return;
                }

                // Only element 0 is read by the progress handler. The index reported is
                // zero-based, so with 4 files the bar shows 0 to 3.
                string[] state = new string[4];
                state[0] = pic;
                state[1] = i.ToString();

                state[3] = string.Empty;
                RestoreWorker.ReportProgress(i, state);
                string fileNameOnly = Path.GetFileName(pic);
                // The moved copy is looked up by file name alone inside the destination folder.
                string dstPath = dest + "\\" + fileNameOnly;



                if (!Directory.Exists(dest))
                {
                    e.Cancel = true;
                    return;
                }

                // A file is restored only when its copy is still in the folder and nothing now
                // occupies the original path. Otherwise it is skipped.
                if (File.Exists(dstPath))
                {
                    if (!File.Exists(pic))
                    {
                        try
                        {
                            File.Move(dstPath, pic);
                        }
                        catch (Exception ex)
                        {
                            // If the move failed because the original directory no longer exists,
                            // the directory is recreated and the move is retried once. A failure
                            // of that retry ends the worker with an error. If the directory
                            // exists, the failure is ignored.
                            string dir = Path.GetDirectoryName(pic);
                            if (!Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                                File.Move(dstPath, pic);
                            }
                        }
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Cancelled runs close the popup silently, failed runs show the error, and finished runs
        /// confirm the restore.
        /// </summary>
        void RestoreWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {

                    pop.HidePopUp();

                }));
                return;

            }
            if (e.Error != null)
            {
                pop.HidePopUp();
                CustomMessageBox.Show(win, e.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            pop.HidePopUp();
            CustomMessageBox.Show(win, "Photos have been restored to their original location.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        void historyDetail_CancelActionEventHandler(object sender, RoutedEventArgs e)
        {
            pop.HidePopUp();
        }
       
   
        /// <summary>
        /// When an internet connection is found, starts the auto updater with the configured update
        /// path, or with the built-in address if none is set. Reminders are turned off for this
        /// explicit check.
        /// </summary>
        private void chekRegistration_Click(object sender, RoutedEventArgs e)
        {
      
            if (Functions.CheckForInternetConnection())
            {
                if (string.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.UpdatePath))
                {
                    VisualImageFinder.Updater.AutoUpdater.IgnoreReminder = true;
                    VisualImageFinder.Updater.AutoUpdater.Start("https://www.photo-vendor.example/online/update/PEUpdateInfo.xml");

                }
                else
                {
                    VisualImageFinder.Updater.AutoUpdater.IgnoreReminder = true;
                    VisualImageFinder.Updater.AutoUpdater.Start(Settings.Default.UpdatePath);
                }
            }
            
            }

        /// <summary>
        /// Switches scan mode from a group of toggle buttons. If results are present, it asks first
        /// and undoes the toggle when the user answers No.
        /// </summary>
        private void ScanMode_Click(object sender, RoutedEventArgs e)
        {

            if (lvImages.Items.Count > 0)
            {
                MessageBoxResult result = CustomMessageBox.Show(win, "Warning! The scan results will disappear. Do you wish to change scan mode?", "BriveTia", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    ClearPreview();
                    ClearList();

                }
                else
                {
                    (sender as ToggleButton).IsChecked = false;
                    return;
                }
            }

            // The flag blocks re-entry while the toggle group is being updated.
            if (handlingScanModeClick == false)
            {
                handlingScanModeClick = true;

           

                // Unchecks every ToggleButton that shares the sender's parent and then checks the
                // sender, so the group behaves like radio buttons.
                int childCount = VisualTreeHelper.GetChildrenCount((sender as ToggleButton).Parent);
                for (int i = 0; i < childCount; i++)
                {
                    ToggleButton elm = null;
                    elm = VisualTreeHelper.GetChild((sender as ToggleButton).Parent, i) as ToggleButton;

                    if (elm != null)
                        elm.IsChecked = false;
                }
                (sender as ToggleButton).IsChecked = true;

          


                // Only the system-scan button updates ScanModeMain. setUI branches on
                // scanModeOperation, which is not set in this method.
                if ((sender as ToggleButton).Name == "BtnSystemScanMode")
                {
                    if (ScanModeMain != (int)(ScanMode.SystemScan))
                    {
                        ScanModeMain = (int)(ScanMode.SystemScan);
                        setUI();
                    }
                }
                else if ((sender as ToggleButton).Name == "BtnAdobeLightRoomMode")
                {
                    if (ScanModeMain != (int)(ScanMode.LightRoomClassic))
                    {
                        setUI();
                    }
                }
                else if ((sender as ToggleButton).Name == "BtnCloudMode")
                {
                    if (ScanModeMain != (int)(ScanMode.CloudMode))
                    {
                        setUI();
                    }
                }
                handlingScanModeClick = false;
            }
        }
        /// <summary>
        /// Sets up the path list, the prompt text and the match option for the current
        /// scanModeOperation.
        /// </summary>
        public void setUI()
        {
            if (scanModeOperation == ScanMode.ScanByDate)
            {
                // txtAddFiles is checked for null so the method can run before that control
                // exists.
                if (txtAddFiles != null)
                {
                    txtAddFiles.Text = "Add Path";
                    lstBoxAddPath.Items.Clear();
                }
            }
            else if (scanModeOperation == ScanMode.LightRoomClassic)
            {
                lstBoxAddPath.Items.Clear();//same in all light room operations
                rbSimilarMatch.IsChecked = true;

                if (Functions.IsLightRoomInstalled())
                {
                    // Looks for the default catalog under My Pictures. If it exists, it is
                    // preselected. Otherwise the install message is shown.
                    string target = Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + @"\Lightroom\Lightroom Catalog.lrcat";
                    if (File.Exists(target))
                    {
                        txtAddFiles.Text = "Add Catalog";
                        lstBoxAddPath.Items.Insert(0, target);
                        lstBoxAddPath.SelectedIndex = 0;
                    }
                    else
                    {
                        CustomMessageBox.Show(win, "Please install/update Adobe Lightroom to use this feature.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    CustomMessageBox.Show(win, "Please install/update Adobe Lightroom to use this feature.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (scanModeOperation == ScanMode.LightRoomCC)
            {
                lstBoxAddPath.Items.Clear();//same in all light room operations
                rbSimilarMatch.IsChecked = true;
                if (Functions.IsLightRoomInstalled())
                {
                    txtAddFiles.Text = "Add Path";
                    string[] f = null;
                    string lightRoomCCDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Adobe\Lightroom CC\Data\";
                    // Searches every subfolder of the local data directory for folders named
                    // Originals and uses the first match.
                    f = Directory.Exists(lightRoomCCDataPath) ? System.IO.Directory.GetDirectories(lightRoomCCDataPath, "Originals", SearchOption.AllDirectories) : new string[0];
                    if (f.Length > 0 && Directory.Exists(f[0]))
                    {
                        ListBoxItem li = new ListBoxItem();
                        li.Content = f[0];
                        // The mode is switched to SystemScan, so the found folder is scanned as an
                        // ordinary folder.
                        scanModeOperation = ScanMode.SystemScan;
                        lstBoxAddPath.Items.Insert(0, li);
                        lstBoxAddPath.SelectedIndex = 0;


                    }
                    else
                    {
                        CustomMessageBox.Show(win, "Please install/update Adobe Lightroom to use this feature.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                }
                else
                {
                    CustomMessageBox.Show(win, "Please install/update Adobe Lightroom to use this feature.", "BriveTia", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (scanModeOperation == ScanMode.ScanByImage)
            {
                // Scan-by-image uses the file list for targets and hides the folder list.
                lstBoxAddPath.Visibility = Visibility.Collapsed;
                lstBoxAddFile.Visibility = Visibility.Visible;

                lstBoxAddPath.Items.Clear();
                rbSimilarMatch.IsChecked = true;
                txtAddFiles.Text = "Target Path";
            }
            else if (scanModeOperation == ScanMode.ImageOrganizer)
            {
                lstBoxAddPath.Items.Clear();
            }
        }

        /// <summary>
        /// Opens a folder picker and returns the chosen path, or an empty string when the user
        /// cancels.
        /// </summary>
        public string getDestinationPath()
        {
            string destination ="";

            var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
            
                destination = dialog.FileName;
            }
            return destination;
        }
        /// <summary>
        /// Sets the organizer depth from the item's Name and rebuilds the preview tree with the
        /// matching binder. A null selection makes the cast throw, and the empty catch leaves the
        /// settings unchanged.
        /// </summary>
        private void cmbxOrganizeAs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string selection = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Name;

                if (selection == "ymd")
                {

                    organizeAs = OrganizeAs.YMD;
     
                    dataBindToTree(destinatonPath.Text, dateFormat);
                  
                }
                if (selection == "ym")
                {

                    organizeAs = OrganizeAs.YM;

                    dataBindToTreeYM(destinatonPath.Text, dateFormat);

                }

                if (selection == "y")
                {

                    organizeAs = OrganizeAs.Y;

                    dataBindToTreeY(destinatonPath.Text, dateFormat);

                }


            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Chooses which file date the organizer sorts by, from the selected item's Name.
        /// </summary>
        private void cmbxDateTaken_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string selection = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Name;

                if (selection == "dateTaken")
                {
                    organizeBy = OrganizeBy.DateTaken;
                  
                  
          
                }
                if (selection == "dateCreated")
                {
                    organizeBy = OrganizeBy.dateCreated;
           
                 
                }

                if (selection == "dateModified")
                {
                    organizeBy = OrganizeBy.DateModified;
    
                   
                }  

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets the order of the date components and relabels the three depth options to match. For
        /// example, with Month/Day/Year the shallowest option is labelled Month.
        /// </summary>
        private void cmbxDateFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string selection = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Name;

                // cmbxOrganizeAs is checked for null so the handler can run before that combo
                // exists.
                if (cmbxOrganizeAs != null)
                {
                    if (selection == "yemoda")
                    {

                        ymd.Content = "Year/Month/Day";
                        ym.Content = "Year/Month/";
                        y.Content = "Year";
                        dateFormat = DateFormat.YMD;
                        // Selecting ymd can raise cmbxOrganizeAs_SelectionChanged, which rebinds
                        // the tree. The explicit call below also covers the case where ymd was
                        // already selected.
                        ymd.IsSelected = true;
                        dataBindToTree(destinatonPath.Text, dateFormat);

                    }
                    if (selection == "modaye")
                    {

                        ymd.Content = "Month/Day/Year";
                        ym.Content = "Month/Day";
                        y.Content = "Month";
                        dateFormat = DateFormat.MDY;
                        ymd.IsSelected = true;
                        dataBindToTree(destinatonPath.Text, dateFormat);
                    }

                    if (selection == "danoye")
                    {

                        ymd.Content = "Day/Month/Year";
                        ym.Content = "Day/Month";
                        y.Content = "Day";
                        dateFormat = DateFormat.DMY;
                        ymd.IsSelected = true;
                        dataBindToTree(destinatonPath.Text, dateFormat);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Organizer runs copy files instead of moving them.
        /// </summary>
        private void copyAll_Checked(object sender, RoutedEventArgs e)
        {
            fileOperation = FileOperation.copy;
        }

        private void moveAll_Checked(object sender, RoutedEventArgs e)
        {
            fileOperation = FileOperation.move;
        }

        /// <summary>
        /// Opens the purchase page: the configured PurchasePath, or the built-in address when none
        /// is set.
        /// </summary>
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.PurchasePath))
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("https://www.photo-vendor.example/register.html"));
            }
            else
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo(Settings.Default.PurchasePath));
            }
        }
    
    
        /// <summary>
        /// Opens the selected file with the shell's associated program, if the file exists.
        /// </summary>
        protected void CM_OpenFile_Click(object sender, RoutedEventArgs e)
        {
            var item = lvImages.SelectedItem as ImageInfo;
            if (item == null)
                return;
            if (File.Exists(item.FilePath))
                Process.Start(item.FilePath);

        }
        /// <summary>
        /// Starts Windows Explorer with the file highlighted in its folder. The list is disabled
        /// while this runs.
        /// </summary>
        protected void CM_OpenFileLocation_Click(object sender, RoutedEventArgs e)
        {
            lvImages.IsEnabled = false;
            ImageInfo selectedImage = (ImageInfo)lvImages.SelectedItem;
            if (selectedImage == null)
            {
                lvImages.IsEnabled = true;
                return;
            }
            // If windir is empty, the default Windows folder is used. A trailing backslash is
            // added so explorer.exe can be appended.
            string windir = Environment.GetEnvironmentVariable("windir");
            if (string.IsNullOrEmpty(windir.Trim()))
            {
                windir = @"C:\Windows\"; //on windows XP
            }
            if (!windir.EndsWith(@"\"))
            {
                windir += @"\";
            }
            FileInfo fileInfo = null;
            fileInfo = new System.IO.FileInfo(selectedImage.FilePath);
            if (System.IO.File.Exists(selectedImage.FilePath))
            {
                Process prc = new Process();

                prc.StartInfo.FileName = windir + "explorer.exe";
                // The /select switch makes Explorer open the parent folder with this file
                // selected. The quotes keep paths with spaces as one argument.
                prc.StartInfo.Arguments = "/select, \"" + fileInfo.FullName + "\"";
                prc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                prc.StartInfo.WorkingDirectory = windir;
                prc.Start();
            }
            else
            {
                CustomMessageBox.Show("File not found.", "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            lvImages.IsEnabled = true;
        }

        /// <summary>
        /// Passes the selected file's path to Functions.ShowFileProperties. It does nothing when no
        /// row is selected.
        /// </summary>
        protected void CM_OpenFileProperties_Click(object sender, RoutedEventArgs e)
        {
            var item = lvImages.SelectedItem as ImageInfo;
            if (item == null)
                return;
            Functions.ShowFileProperties(item.FilePath);
        }


    }

}
