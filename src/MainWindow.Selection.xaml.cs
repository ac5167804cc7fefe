/*
 * Sets check marks on the flat duplicate list lstVisualDuplicateImage, in which header entries
 * (IsGroup true) govern the member entries listed after them and the members of one group sit next
 * to each other under a shared GrpNumber. Each selection method disables lvImages and walks the
 * list once on a BackgroundWorker thread, setting Checked on members only. RunWorkerCompleted then
 * runs on the UI thread: it hides the loading popup where one was shown, refreshes lvImages and
 * enables it again, or reports the error through CustomMessageBox. The automatic rules mark every
 * eligible member and then unmark one keeper per group, chosen by file size, creation date or
 * resolution. The wizard rule marks members by whether their folder matches a list of chosen
 * locations.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.SQLite;
using System.Security.Principal;
using System.Windows.Forms;
using System.Timers;
using System.Data.Common;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using VisualImageFinder.Helper;
using VisualImageFinder.Model;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using EyeOpen.Imaging;
using System.Drawing.Imaging;
using VisualImageFinder.UserControls;
using VisualImageFinder.preferences;

namespace VisualImageFinder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Action Selector Wizard

        /// <summary>
        /// Handler for the wizard's close request; it hides pop, the same popup that ShowLoading
        /// fills and HideLoading hides.
        /// </summary>
        void CustomSelector_CloseDialog(object sender, RoutedEventArgs e)
        {
            pop.HidePopUp();
        }

        /// <summary>
        /// Returns true when the folder holding filePath matches any location in the list, stopping
        /// at the first match; an empty list gives false. Both tests compare strings ordinally, so
        /// they are case-sensitive, and a trailing backslash changes the outcome of an exact match.
        /// </summary>
        private bool IsFilePathExistInFilterList(string filePath, ObservableCollection<CustomSelector.FilterLocation> filteredPathList)
        {
            bool isExist = false;
            // GetDirectoryName drops the file name, so only the containing folder is ever
            // compared, never the file itself.
            string folderPath = Path.GetDirectoryName(filePath);

            foreach (CustomSelector.FilterLocation location in filteredPathList)
            {
                if (location.IsIncludeChild)
                {
                    // Adding a backslash to both sides makes the prefix test stop at folder
                    // boundaries. With location C:\Pics, the folder C:\Pics\2020 becomes
                    // C:\Pics\2020\, which starts with C:\Pics\, and C:\Pics itself also matches,
                    // but C:\Pictures\ does not. TrimEnd keeps a location that already ends in a
                    // backslash from gaining a second one.
                    isExist = (folderPath + "\\").StartsWith(location.Path.TrimEnd('\\') + "\\", StringComparison.Ordinal);
                }
                else
                {
                    // Without IsIncludeChild only the exact folder counts, and nothing is trimmed
                    // here, so a location stored as C:\Pics\ never equals the C:\Pics that
                    // GetDirectoryName returns for a file inside it.
                    isExist = folderPath == location.Path;
                }

                // isExist is overwritten for every location, so this break is what keeps a match
                // from being lost when a later location does not match.
                if (isExist)
                {
                    break;
                }
            }
            return isExist;
        }
        /// <summary>
        /// Applies the wizard's folder rule to the whole list: a member in a chosen location gets
        /// Checked = !IsRetain and every other member gets Checked = IsRetain. After each group is
        /// finished, a group whose members all ended up checked has its first member unchecked.
        /// </summary>
        void CustomSelector_ProcessSelectionEventHandler(object sender, RoutedEventArgs e)
        {
            // The wizard is read back from the first child of pnlModelContent, so the
            // CustomSelector must be that first child when this handler runs.
            CustomSelector actionWizard = (CustomSelector)pnlModelContent.Children[0];
            lvImages.IsEnabled = false;

            // Both wizard values are read on the UI thread before the worker starts. The worker
            // then uses only the location collection and the copied bool, never the wizard control
            // itself.
            ObservableCollection<CustomSelector.FilterLocation> filteredPathList = actionWizard.LstFilteredLocations;
            bool isRetain = actionWizard.IsRetain;

            // OriginalItem holds the last member seen. The worker lambda captures it and compares
            // its GrpNumber with the current member's to notice that the previous group is
            // complete.
            ImageInfo OriginalItem = null;
            try
            {

                // The using block ends as soon as RunWorkerAsync returns, so the scan and the
                // completion handler both run after the block has been left.
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        // IsGroupActionTaken carries the ActionDone flag of the most recent header
                        // down to the members after it; while it is true, those members keep
                        // whatever Checked value they already had.
                        bool IsGroupActionTaken = false;
                        // i counts every entry, headers included, so i == Count is true only on
                        // the last entry of the list.
                        int i = 0;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        if (IsFilePathExistInFilterList(item.FilePath, filteredPathList))
                                        {
                                            // The two ternaries reduce to !isRetain and isRetain.
                                            // With Retain on, a file in a chosen folder is
                                            // unchecked and a file elsewhere is checked; with
                                            // Retain off it is the reverse.
                                            item.Checked = isRetain ? false : true;
                                        }
                                        else
                                        {
                                            item.Checked = isRetain ? true : false;
                                        }
                                    }
                                }

                                // A GrpNumber change means the previous group is finished. If none
                                // of its members is unchecked, its first member in list order is
                                // unchecked, so at least one file per group stays unmarked.
                                // Example: with Retain off and both files of a two-member group
                                // inside a chosen folder, both are checked, then the first is
                                // unchecked. This step runs even for groups under a header with
                                // ActionDone.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    // Any and FirstOrDefault each scan the whole list, so every
                                    // group change costs up to two full passes over
                                    // lstVisualDuplicateImage.
                                    if (!lstVisualDuplicateImage.Any(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false && j.Checked == false))
                                    {
                                        lstVisualDuplicateImage.FirstOrDefault(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).Checked = false;
                                    }
                                    OriginalItem = item;
                                }
                                else
                                {
                                    OriginalItem = item;
                                }

                                // The last group is never followed by a GrpNumber change, so it is
                                // closed here on the final entry. Because this test sits inside
                                // the member branch, it runs only when the final entry is a
                                // member.
                                if (i == lstVisualDuplicateImage.Count)
                                {
                                    if (!lstVisualDuplicateImage.Any(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false && j.Checked == false))
                                    {
                                        lstVisualDuplicateImage.FirstOrDefault(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).Checked = false;
                                    }
                                }
                            }
                            else
                            {
                                // A header never has its own Checked value set here; it only
                                // resets the flag that governs the members after it.
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    // BackgroundWorker raises RunWorkerCompleted through the UI thread's
                    // synchronization context, so controls can be touched directly. An exception
                    // thrown in DoWork arrives as c.Error instead of reaching the catch below.
                    // This path never showed the loading popup, so there is nothing to hide.
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            // SetFormActive runs before the message box so a minimized window is
                            // brought back before the error appears.
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            btnSelectAction.IsEnabled = true;
                            return;
                        }
                        // Items.Refresh redraws lvImages so the Checked values set on the worker
                        // thread are shown.
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                        btnSelectAction.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // This catch sees only exceptions raised on the UI thread while wiring up and
                // starting the worker, not errors from the scan itself.
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Closes the wizard through modalPresenter, whereas CustomSelector_CloseDialog goes
        /// through pop.
        /// </summary>
        private void btnActionWizardClose_Click(object sender, RoutedEventArgs e)
        {
            modalPresenter.HideModalContent();
        }

        #endregion
        /// <summary>
        /// Restores a minimized window to Normal so it is on screen when an error box follows;
        /// maximized and normal windows are left unchanged.
        /// </summary>
        private void SetFormActive()
        {
            if (this.WindowState == WindowState.Minimized)
                this.WindowState = WindowState.Normal;
        }
        void ShowLoading()
        {
            // A new Loading control is created on every call and stored in the loading field,
            // replacing any earlier instance.
            loading = new VisualImageFinder.UserControls.Loading();
            pop.ShowPopUpWithContent(loading);
            //Dispatch the command to the dispatcher with a background priority.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
        }

        /// <summary>
        /// Hides pop, which also hides the loading control; the loading field is left as it is.
        /// </summary>
        void HideLoading()
        {
            pop.HidePopUp();
        }

        #region Automatic Actions

        /// <summary>
        /// Marks every eligible member, then unmarks the member with the smallest FileSize in each
        /// group, so the smallest copy is kept. When sizes tie, the first such member in list order
        /// is kept, because the unmarking lookup matches on the size value with FirstOrDefault.
        /// </summary>
        private void SelectAllExceptMostSmallestSize()
        {
            // The popup is shown before the worker starts, and each completion and catch path
            // calls HideLoading.
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            // long.MaxValue is the starting baseline, so the first member's size always replaces
            // it through the <= test below. The lambda captures this variable together with
            // OriginalItem.
            long originalSize = long.MaxValue;
            try
            {

                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                // Members under a header with ActionDone, and members already
                                // ActionDone, keep their Checked state; every other member is
                                // marked, including the one that will later be kept.
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // When GrpNumber changes, the member of the finished group holding
                                // originalSize is unmarked, and the baseline restarts from the new
                                // member's size without any comparison. Example: sizes 300, 100,
                                // 100 in group 1 leave originalSize at 100; the first 100 is
                                // unmarked and 300 and the second 100 stay marked. This runs even
                                // for groups under a header with ActionDone.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    // The lookup matches on size within the previous group rather
                                    // than on OriginalItem, which after a tie points at the later
                                    // member.
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.FileSize == originalSize);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalSize = item.FileSize;
                                }
                                else if (item.FileSize <= originalSize)
                                {
                                    originalSize = item.FileSize;
                                    OriginalItem = item;
                                }

                                // Closes the last group on the final entry; the sentinel test
                                // skips this only while originalSize still holds long.MaxValue.
                                if (i == lstVisualDuplicateImage.Count && originalSize != long.MaxValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.FileSize == originalSize);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                // Headers only update the flag for the members after them; they
                                // are never marked or unmarked by this loop.
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    // On error, lvImages is enabled again without Items.Refresh; Checked values
                    // set before the exception remain on the items.
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            pop.HidePopUp();
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Mirror of the smallest-size rule that keeps the largest FileSize in each group. Example:
        /// sizes 200, 500, 500 give originalSize 500, and the first 500 is the member left
        /// unmarked.
        /// </summary>
        private void SelectAllExceptMostLargestSize()
        {
            ShowLoading();
            lvImages.IsEnabled = false;

            ImageInfo OriginalItem = null;
            // long.MinValue lets any real size replace it at the first member through the >= test
            // below.
            long originalSize = long.MinValue;
            try
            {

                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // Same group-close step as the smallest-size rule, with
                                // originalSize now holding the largest size seen in the finished
                                // group.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.FileSize == originalSize);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalSize = item.FileSize;
                                }
                                else if (item.FileSize >= originalSize)
                                {
                                    originalSize = item.FileSize;
                                    OriginalItem = item;
                                }

                                // Closes the last group on the final entry unless originalSize
                                // still holds the long.MinValue sentinel.
                                if (i == lstVisualDuplicateImage.Count && originalSize != long.MinValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.FileSize == originalSize);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    // Completion runs on the UI thread. It hides the loading popup, restores a
                    // minimized window before any error box, and enables lvImages again.
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Keeps the newest file in each group. creationDate is an Int64 tracked upward from
        /// Int64.MinValue, and the first member holding the group's highest value is unmarked.
        /// Example: dates 10, 30, 20 leave originalDate at 30, so the second member is kept and the
        /// other two stay marked.
        /// </summary>
        private void RecentCreated()
        {
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            Int64 originalDate = Int64.MinValue;

            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // Same group-close step keyed on creationDate. A later member with
                                // an equal date moves OriginalItem, but the lookup still finds the
                                // first member with that date.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalDate = item.creationDate;
                                }
                                else if (item.creationDate >= originalDate)
                                {
                                    originalDate = item.creationDate;
                                    OriginalItem = item;
                                }

                                // Closes the last group on the final entry unless originalDate
                                // still holds its Int64.MinValue start.
                                if (i == lstVisualDuplicateImage.Count && originalDate != Int64.MinValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    // Same completion handling as the size rules: hide the popup, restore the
                    // window on error, refresh and re-enable lvImages on success.
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Keeps the oldest file in each group by tracking the lowest creationDate down from
        /// Int64.MaxValue with &lt;=. Example: dates 30, 10, 10 leave originalDate at 10, and the
        /// first 10 is the member left unmarked.
        /// </summary>
        private void oldestCreated()
        {
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            Int64 originalDate = Int64.MaxValue;

            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // When the group changes, the first member of the finished group
                                // with the lowest date is unmarked, and the baseline restarts from
                                // the new member's date.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalDate = item.creationDate;
                                }
                                else if (item.creationDate <= originalDate)
                                {
                                    originalDate = item.creationDate;
                                    OriginalItem = item;
                                }

                                // Closes the last group unless originalDate still holds the
                                // Int64.MaxValue start.
                                if (i == lstVisualDuplicateImage.Count && originalDate != Int64.MaxValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Keeps the member with the highest resolution value in each group, comparing the Int64
        /// resolution field with &gt;= from Int64.MinValue. Example: values 2, 8, 8 leave
        /// originalResolution at 8, and the first 8 stays unmarked.
        /// </summary>
        private void SelectAllExceptHighestResolution()
        {
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            Int64 originalResolution = Int64.MinValue;

            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // The group-close step looks up the finished group's member whose
                                // resolution equals the tracked maximum and unmarks it, then
                                // restarts the baseline from the new member.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.resolution == originalResolution);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalResolution = item.resolution;
                                }
                                else if (item.resolution >= originalResolution)
                                {
                                    originalResolution = item.resolution;
                                    OriginalItem = item;
                                }

                                // Closes the last group unless originalResolution still holds the
                                // Int64.MinValue start.
                                if (i == lstVisualDuplicateImage.Count && originalResolution != Int64.MinValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.resolution == originalResolution);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;

                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Keeps the member with the lowest resolution value in each group, tracking down from
        /// Int64.MaxValue with &lt;=. Example: values 6, 3, 3 keep the first 3.
        /// </summary>
        private void SelectAllExceptLowestResolution()
        {
            ShowLoading();
            lvImages.IsEnabled = false;
            ImageInfo OriginalItem = null;
            Int64 originalResolution = Int64.MaxValue;

            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // Same close step as the highest-resolution rule, here matching
                                // the lowest value seen in the finished group.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.resolution == originalResolution);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalResolution = item.resolution;
                                }
                                else if (item.resolution <= originalResolution)
                                {
                                    originalResolution = item.resolution;
                                    OriginalItem = item;
                                }

                                // Closes the last group unless originalResolution still holds the
                                // Int64.MaxValue start.
                                if (i == lstVisualDuplicateImage.Count && originalResolution != Int64.MaxValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.resolution == originalResolution);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        if (c.Error != null)
                        {
                            HideLoading();
                            SetFormActive();
                            CustomMessageBox.Show(c.Error.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            lvImages.IsEnabled = true;
                            return;
                        }
                        HideLoading();
                        lvImages.Items.Refresh();
                        lvImages.IsEnabled = true;
                    };
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SetFormActive();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Same walk and keeper choice as RecentCreated, keeping the newest creationDate in each
        /// group. Its completion and catch paths differ only in not calling SetFormActive, so a
        /// minimized window stays minimized when the error box opens.
        /// </summary>
        private void RecentCreated1()
        {
            ShowLoading();
            lvImages.IsEnabled = false;

            ImageInfo OriginalItem = null;
            Int64 originalDate = Int64.MinValue;

            try
            {
                using (BackgroundWorker bw = new BackgroundWorker())
                {
                    bw.DoWork += (s, d) =>
                    {
                        int i = 0;
                        bool IsGroupActionTaken = false;
                        foreach (ImageInfo item in lstVisualDuplicateImage)
                        {
                            i++;
                            if (!item.IsGroup)
                            {
                                if (!IsGroupActionTaken)
                                {
                                    if (!item.ActionDone)
                                    {
                                        item.Checked = true;
                                    }
                                }

                                // Group-close step keyed on creationDate, matching the finished
                                // group's highest date with FirstOrDefault.
                                if (OriginalItem != null && OriginalItem.GrpNumber != item.GrpNumber)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                    OriginalItem = item;
                                    originalDate = item.creationDate;
                                }
                                else if (item.creationDate >= originalDate)
                                {
                                    originalDate = item.creationDate;
                                    OriginalItem = item;
                                }

                                // Closes the last group unless originalDate still holds its
                                // Int64.MinValue start.
                                if (i == lstVisualDuplicateImage.Count && originalDate != Int64.MinValue)
                                {
                                    ImageInfo obj = lstVisualDuplicateImage.Where(j => j.GrpNumber == OriginalItem.GrpNumber && j.IsGroup == false).FirstOrDefault(j => j.creationDate == originalDate);
                                    obj.Checked = false;
                                }
                            }
                            else
                            {
                                IsGroupActionTaken = item.ActionDone;
                            }
                        }
                    };
                    bw.RunWorkerCompleted += (s, c) =>
                    {
                        // Error path without SetFormActive; lvImages is enabled again but not
                        // refreshed.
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
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Catches only exceptions from starting the worker on the UI thread, hides the
                // loading popup and reports the message.
                HideLoading();
                CustomMessageBox.Show(ex.Message, "Application Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

    }
}
