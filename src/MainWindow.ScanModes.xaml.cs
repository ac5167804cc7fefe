/*
 * Switches the main window between scan modes and keeps the panels, buttons and shared fields in
 * step with the chosen mode. The scan-mode combo box handler first asks before throwing away any
 * queued paths, files or results, and puts the old mode back if the user refuses. It then resets
 * every mode panel through ShowHidePanels, shows only what the new mode needs, and stores the mode
 * in scanModeOperation. Other handlers read scanModeOperation, together with select and matchType,
 * to decide which list a remove click edits and which file filter the image picker offers. The
 * organizer mode builds a preview tree of the destination folder layout from today's date, and the
 * empty-folder mode starts an external helper program found next to the executable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomEnumerator;
using Microsoft.Win32;
using VisualImageFinder.Common;
using VisualImageFinder.Core;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Threading;
using System.Windows.Forms.VisualStyles;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;
using FontFamily = System.Windows.Media.FontFamily;
using Application = System.Windows.Application;
using SystemColors = System.Windows.SystemColors;
using MenuItem = System.Windows.Controls.MenuItem;
using Point = System.Windows.Point;
using Cursors = System.Windows.Input.Cursors;
using Clipboard = System.Windows.Clipboard;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using FileDialog = Microsoft.Win32.FileDialog;
using ContextMenu = System.Windows.Controls.ContextMenu;
using TextBox = System.Windows.Controls.TextBox;
using ToolTip = System.Windows.Controls.ToolTip;
using System.Data.SQLite;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;


namespace VisualImageFinder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {


        #region Picture Echo Cloud

        /// <summary>
        /// Runs on every selection change of the scan-mode combo box, including the changes it
        /// makes itself. handleSelection is true for a change made by the user and false for the
        /// rollback made by this method, which is handled in the else branch at the end.
        /// </summary>
        private void ScanModeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (handleSelection)
            {
                // The mode is chosen by the x:Name of the selected ComboBoxItem. An item whose
                // name matches no branch below changes nothing.
                string selectedMode =
                    (((System.Windows.Controls.ComboBox)sender).SelectedItem as
                     System.Windows.Controls.ComboBoxItem).Name;


                #region System Mode UI


                // Every mode branch follows the same order: confirm discarding queued data, reset
                // the panels, show what the mode needs, then record scanModeOperation.
                if (selectedMode == "cmbxscanSystem")
                {
                    // showUserInterface has its own null guard, so it runs before the pnlPhotoScan
                    // check.
                    showUserInterface();
                    //Clear List>Add Path
                    if (pnlPhotoScan != null)
                    {
                        // The prompt appears only when at least one of the three lists holds
                        // items. With all three empty, the switch goes ahead without asking.
                        if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                        {
                            // If clearonModeChange returns false, the user chose to keep the data
                            // and the mode switch is undone.
                            if (!clearonModeChange())
                            {
                                // handleSelection is set to false before reverting. The
                                // SelectionChanged event raised by the next assignment then takes
                                // the else branch instead of running a mode branch again.
                                handleSelection = false;
                                // RemovedItems[0] is the item that was selected before this
                                // change, so this restores the previous mode. scanModeOperation
                                // has not been assigned yet, so it still holds the old mode.
                                cmboxScan.SelectedItem = e.RemovedItems[0];
                                return;
                            }
                        }
                        // ClearPreview runs only when btnIncludeFile exists. Both steps are
                        // skipped together when it is null.
                        if (btnIncludeFile != null)
                        {
                            ClearPreview();
                            btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        // ShowHidePanels collapses all four mode panels first, so pnlPhotoScan,
                        // shown a few lines below, ends up as the only visible panel.
                        ShowHidePanels();
                        // Both path backgrounds are reset to the shade every branch uses. Only
                        // ScanByImage and btnRemIncludeFile_Click set the darker #0c457d shade,
                        // and they set it on addFilePathbg.
                        addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                        removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                        btnSearch.Visibility = System.Windows.Visibility.Visible;
                        btnSearch.Content = "Start Search";
                        txtAddFiles.Text = "Add Path";
                        pnlPhotoScan.Visibility = System.Windows.Visibility.Visible;
                    }

                    // The mode is recorded even when pnlPhotoScan was null and the panel setup
                    // above was skipped.
                    scanModeOperation = ScanMode.SystemScan;

                    setUI();
                }
                #endregion

                #region Lightroom Mode UI
                else if (selectedMode == "cmbxscanLightRoom")
                {
                    // Same confirm-and-rollback steps as the system branch. This branch has no
                    // pnlPhotoScan null guard around its panel work.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    ShowHidePanels();


                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    btnSearch.Visibility = System.Windows.Visibility.Visible;
                    btnSearch.Content = "Start Search";
                    showUserInterface();

                    // Lightroom modes show only the path list. btnRemIncludeDir_Click edits
                    // lstBoxAddPath in these modes.
                    lstBoxAddFile.Visibility = System.Windows.Visibility.Collapsed;
                    lstBoxAddPath.Visibility = System.Windows.Visibility.Visible;
                    pnlPhotoScan.Visibility = System.Windows.Visibility.Visible;

                    // btnRemIncludeDir_Click treats LightRoomClassic and LightRoomCC the same way.
                    scanModeOperation = ScanMode.LightRoomClassic;

                    setUI();
                }
                #endregion

                #region LightroomCC Mode UI
                else if (selectedMode == "cmbxscanLightRoomCC")
                {

                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    ShowHidePanels();

                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    btnSearch.Visibility = System.Windows.Visibility.Visible;
                    btnSearch.Content = "Start Search";
                    showUserInterface();

                    // As in the Classic branch, only the path list stays visible.
                    lstBoxAddFile.Visibility = System.Windows.Visibility.Collapsed;
                    lstBoxAddPath.Visibility = System.Windows.Visibility.Visible;
                    pnlPhotoScan.Visibility = System.Windows.Visibility.Visible;

                    // Stored separately from LightRoomClassic, although the remove handler treats
                    // the two modes alike.
                    scanModeOperation = ScanMode.LightRoomCC;

                    setUI();

                }
                #endregion

                #region Mobile Mode UI
                else if (selectedMode == "cmbxscanMobile")
                {
                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    ShowHidePanels();


                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    btnSearch.Visibility = System.Windows.Visibility.Visible;
                    btnSearch.Content = "Start Search";
                    // The search panel and button are shown as in the system mode, but txtAddFiles
                    // keeps whatever text the previous mode left in it.
                    pnlPhotoScan.Visibility = System.Windows.Visibility.Visible;

                    showUserInterface();

                    // With MobileScan, btnRemIncludeDir_Click removes nothing and shows its notice
                    // instead.
                    scanModeOperation = ScanMode.MobileScan;

                }
                #endregion

                #region Cloud Mode UI

                else if (selectedMode == "cmbxscanCloud")
                {
                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    ShowHidePanels();


                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    // Cloud mode has no local search, so the search button is hidden and pnlCloud
                    // is shown instead.
                    btnSearch.Visibility = System.Windows.Visibility.Collapsed;
                    pnlCloud.Visibility = System.Windows.Visibility.Visible;
                    scanModeOperation = ScanMode.CloudScan;
                    // hideUserInterface must run after ShowHidePanels, because ShowHidePanels has
                    // just made the match options visible again. Swapping the two calls would
                    // leave those options showing in this mode.
                    hideUserInterface();
                    // Fills the cloud panel texts according to the registration state.
                    SetCloudTabText();

                }
                #endregion
                #region Clean Empty Folder UI

                else if (selectedMode == "cmbxcleanEmpty")
                {

                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    // Unlike the other branches, ClearPreview is called here without checking
                    // btnIncludeFile.
                    ClearPreview();
                    ShowHidePanels();


                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    // This mode runs an external helper, so there is no search button and only
                    // pnlCleanFolder is shown.
                    btnSearch.Visibility = System.Windows.Visibility.Collapsed;
                    scanModeOperation = ScanMode.CleanEmptyFolders;
                    pnlCleanFolder.Visibility = System.Windows.Visibility.Visible;
                    // Runs after ShowHidePanels for the same reason as in the cloud branch.
                    hideUserInterface();


                }
                #endregion

                #region Image Organize UI

                else if (selectedMode == "cmbximageOrganizer")
                {

                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    ShowHidePanels();


                    addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
                    removePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));

                    btnSearch.Visibility = System.Windows.Visibility.Visible;
                    // The shared search button is relabelled to start organizing instead of
                    // searching.
                    btnSearch.Content = "Organize Images";
                    txtAddFiles.Text = "Add Path";

                    // dateFormat is reset to YMD each time this mode is entered. The tree built
                    // below and btnPathChange_Click then use year/month nesting.
                    dateFormat = DateFormat.YMD;
                    // The destination defaults to the current user's Pictures folder, which
                    // btnPathChange_Click can replace.
                    string destPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    destinatonPath.Text = destPath;
                    // Builds the preview of the folder layout under the chosen destination.
                    dataBindToTree(destPath, dateFormat);
                    pnlOrganize.Visibility = System.Windows.Visibility.Visible;
                    scanModeOperation = ScanMode.ImageOrganizer;
                    // Runs after ShowHidePanels so that the match options it re-showed are hidden
                    // again.
                    hideUserInterface();
                    setUI();

                }
                #endregion

                #region Scan By Image UI

                else if (selectedMode == "cmbxFileScan")
                {
                    // Same confirm-and-rollback steps as the system branch.
                    if (lstBoxAddPath.Items.Count > 0 || lstBoxAddFile.Items.Count > 0 || lvImages.Items.Count > 0)
                    {
                        if (!clearonModeChange())
                        {
                            handleSelection = false;
                            cmboxScan.SelectedItem = e.RemovedItems[0];
                            return;
                        }
                    }

                    if (btnIncludeFile != null)
                    {
                        ClearPreview();
                        btnIncludeFile.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    ShowHidePanels();


                    // The darker background marks the file path as the active list for this mode.
                    addFilePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0c457d"));
                    btnSearch.Visibility = System.Windows.Visibility.Visible;
                    btnSearch.Content = "Start Search";
                    // In this mode the path list is labelled as the target of the search, while
                    // the single reference image goes in lstBoxAddFile.
                    txtAddFiles.Text = "Target Path";
                    showUserInterface();
                    pnlPhotoScan.Visibility = Visibility.Visible;
                    // btnIncludeFile was collapsed a few lines above and is shown again here. This
                    // is the only branch that makes it visible.
                    btnIncludeFile.Visibility = Visibility.Visible;
                    scanModeOperation = ScanMode.ScanByImage;
                    // Selected.folder makes btnRemIncludeDir_Click remove from lstBoxAddFile and
                    // clear scanByFile.
                    select = Selected.folder;
                    setUI();
                }

                #endregion
            }
            else
            {
                // Reached only from the rollback above. This re-arms handleSelection so the next
                // user change is handled normally.
                handleSelection = true;
                // AddedItems[0] is the item that was just restored, so assigning it again matches
                // the current selection and raises no further change.
                cmboxScan.SelectedItem = e.AddedItems[0];

            }

        }

        /// <summary>
        /// Sets the cloud panel texts from the registration state. The two registered cases set
        /// identical texts, and the unregistered case shows the trial limits and the buy button.
        /// </summary>
        private void SetCloudTabText()
        {
            // The local registration check comes first. Both registered outcomes show the same
            // content, so the order changes nothing visible.
            if (AppManager.IsAppLocalRegistered())
            {
                titleCloud.Text = "Cloud Duplicate Finder Unlocked";
                descCloud.Text = "When you subscribed to the Premium version of PictureEcho, your account was automatically created on";
                cfclink.Content = "www.companion-app.example";
                btnBuy.Visibility = Visibility.Collapsed;
                metaDesc.Text = "In order to get the activation link, check your email that was used to register PictureEcho software.";
                // Empties the two descriptions that the trial branch fills.
                descCompany.Text = "";
                descComplete.Text = "";




            }
            else if (AppManager.IsAppRegistered())
            {

                // Identical to the local-registration branch.
                titleCloud.Text = "Cloud Duplicate Finder Unlocked";
                descCloud.Text = "When you subscribed to the Premium version of PictureEcho, your account was automatically created on";
                cfclink.Content = "www.companion-app.example";
                btnBuy.Visibility = Visibility.Collapsed;
                metaDesc.Text = "In order to get the activation link, check your email that was used to register PictureEcho software.";
                descCompany.Text = "";
                descComplete.Text = "";
            }
            else
            {
                // In trial mode the link text is emptied and the buy button is shown.
                titleCloud.Text = "Trial Limitation";
                descCloud.Text = "Register PictureEcho to de-duplicate files on Cloud Drives using its companion service, Cloud Duplicate Finder (CDF). CDF can check duplicate files and photos in Google Drive, Dropbox, OneDrive, Amazon S3, and Box.";
                descComplete.Text = "CDF also allows you to scan 'visually similar' photos on Google Drive and OneDrive.";
                cfclink.Content = "";
                btnBuy.Visibility = Visibility.Visible;
                metaDesc.Text = "Cloud Duplicate Finder (CDF) is a web-app developed by our company, Renrino Technologies.";
                descCompany.Text = "As a premium user of PictureEcho, you will get this companion SaaS completely free.";
            }
        }

        /// <summary>
        /// Opens the companion web site.
        /// </summary>
        private void cfclink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The empty catch below ignores any launch failure, so the click then does nothing
                // and shows no message.
                Process.Start(new ProcessStartInfo { FileName = "https://www.companion-app.example/" });

            }
            catch (Exception)
            {
            }


        }

        #endregion

        #region Clean Empty Folders

        /// <summary>
        /// Starts a separate empty-folder cleaner program when the button is pressed.
        /// </summary>
        private void btnRemoveEmptyFolder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Builds the path from the folder of the running assembly, so the helper must sit
            // beside the main executable.
            string cleanerPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CleanEmptyFolders.exe";


            // If the helper is missing, the press does nothing and shows no message.
            if (File.Exists(cleanerPath))
            {
                // The helper is started without waiting for it, and this window does not track it
                // afterwards.
                Process.Start(new ProcessStartInfo(cleanerPath));

            }
        }

        #endregion


        #region Organize Images

        /// <summary>
        /// Builds the preview tree: the root is the given path, its child is "Picture Echo", then
        /// come the date levels for dateFormat. The deepest level is a full-date leaf. A DateFormat
        /// value matching none of the three branches leaves only the root and "Picture Echo".
        /// </summary>
        private void dataBindToTree(string path, DateFormat dateFormat)
        {

            // Removes the previous preview so each call shows exactly one tree.
            treeViewData.Items.Clear();

            TreeViewItem driveItem = new TreeViewItem { Header = path };
            TreeViewItem dirItem = new TreeViewItem { Header = "Picture Echo" };

            // Each parent is expanded as it is filled, so the whole chain down to the leaf is
            // visible without clicking.
            driveItem.IsExpanded = true;
            driveItem.Items.Add(dirItem);



            #region DateFormat.DMY

            // DMY nests a day folder, then a month folder, with no year level. Its leaf reads
            // year-month-day.
            if (dateFormat == DateFormat.DMY)
            {
                TreeViewItem dayItem = new TreeViewItem { Header = getDay(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(dayItem);

                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                dayItem.IsExpanded = true;
                dayItem.Items.Add(monthItem);

                TreeViewItem dateItem = new TreeViewItem();
                // The numbers are joined without padding. For example, day 7 of month 3 gives a
                // header ending in "-3-7", not "-03-07".
                dateItem.Header = getYear(dateFormat) + "-" + getMonth(dateFormat) + "-" + getDay(dateFormat);
                monthItem.IsExpanded = true;
                monthItem.Items.Add(dateItem);

                // Adding dummyNode gives the leaf a child, so it shows an expand arrow.
                dateItem.Items.Add(dummyNode);
            }

            #endregion

            #region DateFormat.MDY

            // MDY nests month, then day, and its leaf reads month-day-year.
            if (dateFormat == DateFormat.MDY)
            {
                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(monthItem);

                TreeViewItem dayItem = new TreeViewItem { Header = getDay(dateFormat) };
                monthItem.IsExpanded = true;
                monthItem.Items.Add(dayItem);

                TreeViewItem dateItem = new TreeViewItem();
                dateItem.Header = getMonth(dateFormat) + "-" + getDay(dateFormat) + "-" + getYear(dateFormat);
                dayItem.IsExpanded = true;
                dayItem.Items.Add(dateItem);

                dateItem.Items.Add(dummyNode);
            }

            #endregion

            #region DateFormat.YMD

            // YMD nests year, then month, with no day level. Its leaf reads year-month-day.
            if (dateFormat == DateFormat.YMD)
            {
                TreeViewItem yearItem = new TreeViewItem { Header = getYear(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(yearItem);

                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                yearItem.IsExpanded = true;
                yearItem.Items.Add(monthItem);

                TreeViewItem dateItem = new TreeViewItem();
                dateItem.Header = getYear(dateFormat) + "-" + getMonth(dateFormat) + "-" + getDay(dateFormat);
                monthItem.IsExpanded = true;
                monthItem.Items.Add(dateItem);

                dateItem.Items.Add(dummyNode);
            }

            #endregion

            // The finished root is added in one step, after all levels are built.
            treeViewData.Items.Add(driveItem);

        }

        /// <summary>
        /// Reads DateTime.Today on every call and returns its day number for every DateFormat
        /// value, so the argument does not change the result.
        /// </summary>
        public int getDay(DateFormat df)
        {
            DateTime currentDay = DateTime.Today;

            int mDay = currentDay.Day;

            if (df == DateFormat.DMY)
            {
                mDay = currentDay.Day;
            }

            if (df == DateFormat.MDY)
            {
                mDay = currentDay.Day;
            }

            if (df == DateFormat.YMD)
            {
                mDay = currentDay.Day;
            }

            return mDay;
        }

        /// <summary>
        /// Returns DateTime.Today's month for every DateFormat value.
        /// </summary>
        public int getMonth(DateFormat df)
        {
            DateTime currentDay = DateTime.Today;

            int mMonth = currentDay.Month;

            if (df == DateFormat.DMY)
            {
                mMonth = currentDay.Month;
            }

            if (df == DateFormat.MDY)
            {
                mMonth = currentDay.Month;
            }

            if (df == DateFormat.YMD)
            {
                mMonth = currentDay.Month;
            }

            return mMonth;
        }

        /// <summary>
        /// Returns DateTime.Today's year for every DateFormat value.
        /// </summary>
        public int getYear(DateFormat df)
        {
            DateTime currentDay = DateTime.Today;

            int mYear = currentDay.Year;

            if (df == DateFormat.DMY)
            {
                mYear = currentDay.Year;
            }

            if (df == DateFormat.MDY)
            {
                mYear = currentDay.Year;
            }

            if (df == DateFormat.YMD)
            {
                mYear = currentDay.Year;
            }

            return mYear;
        }

        /// <summary>
        /// Same layout as dataBindToTree but stops after two date levels, with no full-date leaf
        /// and no dummyNode.
        /// </summary>
        private void dataBindToTreeYM(string path, DateFormat dateFormat)
        {

            treeViewData.Items.Clear();

            TreeViewItem driveItem = new TreeViewItem { Header = path };
            TreeViewItem dirItem = new TreeViewItem { Header = "Picture Echo" };

            driveItem.IsExpanded = true;
            driveItem.Items.Add(dirItem);


            // DMY: day, then month.
            if (dateFormat == DateFormat.DMY)
            {
                TreeViewItem dayItem = new TreeViewItem { Header = getDay(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(dayItem);

                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                dayItem.IsExpanded = true;
                dayItem.Items.Add(monthItem);
            }

            // MDY: month, then day.
            if (dateFormat == DateFormat.MDY)
            {
                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(monthItem);

                TreeViewItem dayItem = new TreeViewItem { Header = getDay(dateFormat) };
                monthItem.IsExpanded = true;
                monthItem.Items.Add(dayItem);

            }

            // YMD: year, then month.
            if (dateFormat == DateFormat.YMD)
            {

                TreeViewItem yearItem = new TreeViewItem { Header = getYear(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(yearItem);

                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                yearItem.IsExpanded = true;
                yearItem.Items.Add(monthItem);


            }
            treeViewData.Items.Add(driveItem);


        }

        /// <summary>
        /// Builds a single date level under "Picture Echo": the year for YMD, the day for DMY and
        /// the month for MDY.
        /// </summary>
        private void dataBindToTreeY(string path, DateFormat dateFormat)
        {

            treeViewData.Items.Clear();

            TreeViewItem driveItem = new TreeViewItem { Header = path };
            TreeViewItem dirItem = new TreeViewItem { Header = "Picture Echo" };

            driveItem.IsExpanded = true;
            driveItem.Items.Add(dirItem);

            if (dateFormat == DateFormat.YMD)
            {
                TreeViewItem yearItem = new TreeViewItem { Header = getYear(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(yearItem);
            }

            if (dateFormat == DateFormat.DMY)
            {

                TreeViewItem dayItem = new TreeViewItem { Header = getDay(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(dayItem);

            }

            if (dateFormat == DateFormat.MDY)
            {

                TreeViewItem monthItem = new TreeViewItem { Header = getMonth(dateFormat) };
                dirItem.IsExpanded = true;
                dirItem.Items.Add(monthItem);

            }
            treeViewData.Items.Add(driveItem);
        }

        #endregion

        #region FILTERS UI SECTION

        /// <summary>
        /// Lets the user pick a new destination and rebuilds the preview with the current
        /// dateFormat.
        /// </summary>
        private void btnPathChange_Click(object sender, RoutedEventArgs e)
        {
            string folder = getDestinationPath();
            // getDestinationPath returns an empty string when no folder was chosen. In that case
            // the old path and tree stay as they are.
            if (folder == "")
                return;
            destinatonPath.Text = folder;
            dataBindToTree(destinatonPath.Text, dateFormat);
        }

        /// <summary>
        /// Collapses the four mode panels and turns the match options back on. Every mode branch
        /// calls this before showing its own panel, so it must come before those settings.
        /// </summary>
        private void ShowHidePanels()
        {
            pnlCleanFolder.Visibility = System.Windows.Visibility.Collapsed;
            pnlCloud.Visibility = System.Windows.Visibility.Collapsed;
            pnlOrganize.Visibility = System.Windows.Visibility.Collapsed;
            pnlPhotoScan.Visibility = System.Windows.Visibility.Collapsed;

            rbSimilarMatch.Visibility = System.Windows.Visibility.Visible;
            rbExactmatch.Visibility = System.Windows.Visibility.Visible;
            similarityPanel.Visibility = System.Windows.Visibility.Visible;
            btnMoreSetting.Visibility = System.Windows.Visibility.Visible;
            ChkShowImagePriview.Visibility = System.Windows.Visibility.Visible;



        }
        /// <summary>
        /// Hides the list action buttons and the match controls. The cloud, empty-folder and
        /// organizer modes call it after ShowHidePanels.
        /// </summary>
        private void hideUserInterface()
        {
            btnSelectionOption.Visibility = System.Windows.Visibility.Collapsed;
            btnSelectAction.Visibility = System.Windows.Visibility.Collapsed;
            btnClearList.Visibility = System.Windows.Visibility.Collapsed;

            rbSimilarMatch.Visibility = System.Windows.Visibility.Collapsed;
            rbExactmatch.Visibility = System.Windows.Visibility.Collapsed;
            similarityPanel.Visibility = System.Windows.Visibility.Collapsed;
            btnMoreSetting.Visibility = System.Windows.Visibility.Collapsed;
            ChkShowImagePriview.Visibility = System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// Only btnSelectionOption is checked for null. When it is null, none of the three buttons
        /// is touched.
        /// </summary>
        private void showUserInterface()
        {
            if (btnSelectionOption != null)
            {
                btnSelectionOption.Visibility = System.Windows.Visibility.Visible;
                btnSelectAction.Visibility = System.Windows.Visibility.Visible;
                btnClearList.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Only sets the Move effect; the dropped data is not read here.
        /// </summary>
        private void FolderPanel_Drop(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.Move;
        }

        private void DragImage(object sender, MouseButtonEventArgs e)
        {

        }

        private void DropImage(object sender, System.Windows.DragEventArgs e)
        {

        }

        /// <summary>
        /// Refuses every drop over the element. Marking the event handled stops later handlers from
        /// changing the effect.
        /// </summary>
        private void myElement_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        #region IncludePath & IncludeFile Remove options

        /// <summary>
        /// Removes the selected entry from the list the current mode uses. The click does nothing
        /// when the list is empty or nothing is selected, and CleanEmptyFolders and CloudScan
        /// ignore it.
        /// </summary>
        private void btnRemIncludeDir_Click(object sender, RoutedEventArgs e)
        {

            if (scanModeOperation == ScanMode.SystemScan || scanModeOperation == ScanMode.ImageOrganizer)
            {
                // The index is saved before removal so that a neighbouring entry can be selected
                // afterwards.
                int prvSelectedIndex = lstBoxAddPath.SelectedIndex;
                if (lstBoxAddPath.Items.Count >= 1 && lstBoxAddPath.SelectedIndex >= 0)
                {
                    lstBoxAddPath.Items.RemoveAt(lstBoxAddPath.SelectedIndex);

                    // For example, removing index 2 of 4 items selects index 1, and removing index
                    // 0 of 3 keeps index 0, now the old second item. Removing the only item sets
                    // -1, so nothing is selected.
                    if (prvSelectedIndex == 0 && lstBoxAddPath.Items.Count > 0)
                    {
                        lstBoxAddPath.SelectedIndex = 0;
                    }
                    else
                    {
                        lstBoxAddPath.SelectedIndex = prvSelectedIndex = prvSelectedIndex - 1;

                    }
                }
            }
            else if (scanModeOperation == ScanMode.LightRoomCC || scanModeOperation == ScanMode.LightRoomClassic)
            {
                // Lightroom modes edit lstBoxAddPath exactly as the system mode does.
                int prvSelectedIndex = lstBoxAddPath.SelectedIndex;
                if (lstBoxAddPath.Items.Count >= 1 && lstBoxAddPath.SelectedIndex >= 0)
                {
                    lstBoxAddPath.Items.RemoveAt(lstBoxAddPath.SelectedIndex);

                    if (prvSelectedIndex == 0 && lstBoxAddPath.Items.Count > 0)
                    {
                        lstBoxAddPath.SelectedIndex = 0;
                    }
                    else
                    {
                        lstBoxAddPath.SelectedIndex = prvSelectedIndex = prvSelectedIndex - 1;

                    }
                }
            }
            else if (scanModeOperation != ScanMode.CleanEmptyFolders && scanModeOperation != ScanMode.CloudScan)
            {

                // In ScanByImage, select decides the list: Selected.folder edits lstBoxAddFile,
                // Selected.file edits lstBoxAddPath.
                if (scanModeOperation == ScanMode.ScanByImage)
                {


                    if (select == Selected.folder)
                    {
                        int prvSelectedIndex = lstBoxAddFile.SelectedIndex;
                        if (lstBoxAddFile.Items.Count >= 1 && lstBoxAddFile.SelectedIndex >= 0)
                        {
                            // scanByFile is filled by the same dialog that adds the entry to
                            // lstBoxAddFile, so it is emptied along with that entry.
                            scanByFile = "";
                            lstBoxAddFile.Items.RemoveAt(lstBoxAddFile.SelectedIndex);

                            if (prvSelectedIndex == 0 && lstBoxAddFile.Items.Count > 0)
                            {
                                lstBoxAddFile.SelectedIndex = 0;
                            }
                            else
                            {
                                lstBoxAddFile.SelectedIndex = prvSelectedIndex = prvSelectedIndex - 1;

                            }
                        }
                    }
                    else if (select == Selected.file)
                    {

                        // Same neighbour-selection rule, applied to the path list.
                        int prvSelectedIndex = lstBoxAddPath.SelectedIndex;
                        if (lstBoxAddPath.Items.Count >= 1 && lstBoxAddPath.SelectedIndex >= 0)
                        {
                            lstBoxAddPath.Items.RemoveAt(lstBoxAddPath.SelectedIndex);

                            if (prvSelectedIndex == 0 && lstBoxAddPath.Items.Count > 0)
                            {
                                lstBoxAddPath.SelectedIndex = 0;
                            }
                            else
                            {
                                lstBoxAddPath.SelectedIndex = prvSelectedIndex = prvSelectedIndex - 1;

                            }
                        }
                    }
                }
                else
                {
                    // Any mode that reaches this point other than ScanByImage, such as MobileScan,
                    // gets this notice and nothing is removed.
                    CustomMessageBox.Show(win, "This option is unavailable in Adobe Lightroom mode", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
        }

        /// <summary>
        /// Makes lstBoxAddFile the visible list. In ScanByImage with no image listed yet, it also
        /// opens a single-file picker; with an image already listed, it only switches lists.
        /// </summary>
        private void btnRemIncludeFile_Click(object sender, RoutedEventArgs e)
        {
            // Makes btnRemIncludeDir_Click act on lstBoxAddFile from now on.
            select = Selected.folder;

            lstBoxAddPath.Visibility = Visibility.Collapsed;
            lstBoxAddFile.Visibility = Visibility.Visible;
            addPathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#336699"));
            addFilePathbg.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0c457d"));

            // The picker opens only while lstBoxAddFile is empty, so it never holds more than one
            // image added here.
            if (scanModeOperation == ScanMode.ScanByImage && lstBoxAddFile.Items.Count <= 0)
            {
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Multiselect = false;

                // matchType 0, the exact-match setting from radioButtons_CheckedChanged, offers
                // the long extension list. Any other value offers a shorter list of common
                // formats.
                if (matchType == 0)
                {
                    dialog.Filter =
                    "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.bmp;*.tif;*.tiff;*.pict;*.ase;*.art;*.blp;*.cd5;*.cit;*.cpt;*.cr2;*.dds;*.dib;*.egt;*.exif;*.gpl;*.grf;*.ico;*.jng;*.jp2;*.jps;*.lbm;*.mng;*.msp;*.pbm;*.pc1;*.pc2;*.pc3;*.pcf;*.pdn;*.pgm;*.pl1;*.pl2;*.pl3;*.pnm;*.pns;*.ppm;*.tiff;*.xpm;*.wdp;*.ras;*.tga;*.psd;*.nef;*.crw;*.cr2;*.nef;*.raw;*.pef;*.raf;*.x3f;*.bay;*.orf;*.srf;*.mrw;*.dcr;*.sr2;*.dng;*.erf;*.mef;*.arw;*.fax;*.g3n;*.g3f;*.jpc;*.j2c;*.targa;*.vda;*.icb;*.vst;*.pix;*.pcx;*.rle;*.wmf;*.emf;*.cur;*.wbmp;*.pxm;*.ppm;*.dcm;*.hdp;*.wdp;*.jxr";
                }
                else
                {
                    dialog.Filter = "Image Files|*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.png;*.tiff;*.tif;*.bmp;*.dib;*.ico;*.wdp";
                }
                // On cancel, nothing is added and scanByFile keeps its previous value.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    lstBoxAddFile.Items.Add(dialog.FileName);
                    scanByFile = dialog.FileName;
                }

                // Runs whether or not a file was picked.
                lstBoxAddFile.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets matchType from the radio button that raised the event, which later picks the file
        /// filter in btnRemIncludeFile_Click.
        /// </summary>
        private void radioButtons_CheckedChanged(object sender, EventArgs e)
        {
            // A sender that is not a RadioButton leaves matchType unchanged.
            System.Windows.Controls.RadioButton rbtn = sender as System.Windows.Controls.RadioButton;

            if (rbtn != null)
            {
                // Content must be a string or null, or the cast throws. Only the exact text "
                // Exact Match", with two leading spaces, gives 0; any other text, even with
                // different spacing, gives 1.
                if ((string)rbtn.Content == "  Exact Match")
                {
                    matchType = 0;
                }
                else
                {
                    matchType = 1;
                }
            }

        }

        #endregion
        #endregion
    }

}
