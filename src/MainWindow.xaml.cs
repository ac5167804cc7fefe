/*
 * Code-behind for the main window. The constructors set default organize options, load the layout,
 * optionally add a starting folder to the path list, and then run initUI to reset settings, the
 * scan mode and the registration label. When the native handle is ready, a window-procedure hook
 * adjusts the maximized bounds so the window fills the monitor's working area. The fields hold the
 * scan state, the result collections, the background workers and the organize choices that other
 * parts of the class share. The clear routines reset those results and counters, and the drag
 * handlers only set the drop effect.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using CustomEnumerator;
using CustomEnumerator.Model;
using System.Threading;
using System.Collections.Generic;
using VisualImageFinder.Core;
using VisualImageFinder.Helper;

namespace VisualImageFinder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Variables
        private VisualImageFinder.UserControls.Loading loading;
        private VisualImageFinder.UserControls.ProgressView showProgress = new VisualImageFinder.UserControls.ProgressView();
        private EnumerationParameter pm = new EnumerationParameter();
        private int matchType;
        private int GroupNo = 0;
        private string scanByFile;
        private FileInfo scanByImage;
        private int TrialGroupConter = 0;
        private Thread scanThread;
        private int scanMode;
        private bool withinTimeWindow = false;
        private int duplicateImages = 0;
        private int searchOption = 0;
        public int ScanModeMain = 0;
        private VisualImageFinder.Core.ScanMode scanModeOperation;
        private VisualImageFinder.Core.Selected select;
        public VisualImageFinder.Helper.PopUpManager pop;
        private System.ComponentModel.BackgroundWorker RestoreWorker;
        public FileEnumerator Enumerator;
        public System.ComponentModel.BackgroundWorker FileLoadingWorker;
        public System.ComponentModel.BackgroundWorker LightRoomWorker;
        public System.ComponentModel.BackgroundWorker ExactMatchBackgroundLoader;
        public System.ComponentModel.BackgroundWorker OrganizerWorker;
        public System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo> filesAdded = new System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo>();
        public System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo> myImagesList = new System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo>();
        public System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo> lstVisualDuplicateImage = new System.Collections.ObjectModel.ObservableCollection<VisualImageFinder.Model.ImageInfo>();
        private bool IsPreviewChecked = true;
        private bool handleSelection = true;
        private List<FileInfo> myFiles;
        private System.Windows.Data.CollectionView view;
        private DateTime firstTakenDate;
        private DateTime secondTakenDate;
        private double minHashSimilarity, minMatchingBits, minImageSimilarity, timeDiff;
        public OrganizeFiles organizeFiles;
        public OrganizeBy organizeBy;
        public FileOperation fileOperation;
        public OrganizeAs organizeAs;
        public DateFormat dateFormat;
        public string dest;
        object dummyNode = null;
        int wideLayout;
        long wastedSpace = 0;
        private System.ComponentModel.BackgroundWorker MoveToFolderWorker;
        private System.ComponentModel.BackgroundWorker MoveToBinWorker;
        private System.ComponentModel.BackgroundWorker PermanentDeleteLoader;
        private bool handlingScanModeClick;
        /// <summary>
        /// Starts with a count of 1, so at most one caller can hold it at a time.
        /// </summary>
        System.Threading.SemaphoreSlim _lockMoveButton= new SemaphoreSlim(1);

        /// <summary>
        /// Imports the shell call that looks up a known folder by its GUID; it returns an HRESULT
        /// and writes a pointer to the path string into ppszPath.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, ref IntPtr ppszPath);
        #endregion

        #region Constructors
        /// <summary>
        /// These organize defaults are set only here; the path overload skips them, so there the
        /// fields keep their enums' zero values.
        /// </summary>
        public MainWindow()
        {
            this.organizeFiles = OrganizeFiles.All;
            this.organizeBy = OrganizeBy.dateCreated;
            this.fileOperation = FileOperation.copy;
            this.organizeAs = OrganizeAs.YMD;
            this.dateFormat = DateFormat.YMD;
            InitializeComponent();
            // Hooking waits for SourceInitialized because the native handle that HwndSource needs
            // only exists once the source is created.
            this.win.SourceInitialized += new EventHandler(win_SourceInitialized);
            Application.Current.MainWindow = this;
            this.initUI();
        }

        public MainWindow(string path)
        {
            // InitializeComponent must run first, because setPath and initUI write to named
            // controls that the XAML creates.
            InitializeComponent();

            if (path != null)
            {
                this.setPath(path);
            }

            this.win.SourceInitialized += new EventHandler(win_SourceInitialized);
            Application.Current.MainWindow = this;
            this.initUI();
        }
        #endregion

        #region  Initialization

        /// <summary>
        /// ValueChanged can fire while the XAML is still loading, before the label exists, so the
        /// null check avoids a crash; a value of 75 shows as "75%".
        /// </summary>
        private void ColorSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.similarityThreshold != null)
            {
                this.similarityThreshold.Text = this.similaritySlider.Value.ToString() + "%";
            }
        }
        /// <summary>
        /// Turns a shell or command-line path into a folder path and adds it to the top of the path
        /// list.
        /// </summary>
        private void setPath(String folderpath)
        {
            System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();
            // A quoted drive argument such as C:" keeps its first two characters plus a backslash
            // and becomes C:\.
            if (folderpath.Contains(":\""))
            {
                folderpath = folderpath.Substring(0, 2) + "\\";
            }
            // Shell namespace paths contain "::"; when they have backslash segments, the last
            // segment is treated as a library name and mapped into the user's Libraries folder
            // under the roaming app data folder.
            if (folderpath.Contains("::"))
            {
                if (folderpath.Split('\\').Count() > 1)//mean its from library
                {
                    folderpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Windows\\Libraries\\" + folderpath.Split('\\').Last();
                }
                else
                {
                    // Otherwise the path becomes the root of the system folder's parent; for
                    // example C:\Windows\System32 gives C:\Windows and then C:\.
                    folderpath = System.IO.Path.GetPathRoot(System.IO.Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System)).FullName);
                }
            }

            item.Content = folderpath;
            // A path already in the list is not added again; a new one goes to index 0, is
            // selected, and the file list is hidden.
            if (this.lstBoxAddPath == null || !VisualImageFinder.Common.Functions.ISItemExist(this.lstBoxAddPath, item.Content.ToString()))
            {
                this.lstBoxAddFile.Visibility = Visibility.Collapsed;
                this.lstBoxAddPath.Items.Insert(0, item);
                this.lstBoxAddPath.SelectedIndex = 0;
            }
        }
        void win_SourceInitialized(object sender, EventArgs e)
        {
            System.Windows.Interop.HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // If no HwndSource exists for the handle, the hook is not installed and the default
            // maximize behaviour stays.
            if (hwndSource == null) return;
            hwndSource.AddHook(WindowProc);
        }

        /// <summary>
        /// Handles only message 0x0024 (WM_GETMINMAXINFO) and marks it handled; every other message
        /// returns zero unhandled, so default processing continues.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads MINMAXINFO, sets the maximized position to the working area's offset from the
        /// monitor bounds and the size to the working area's size, and then writes the struct back.
        /// For example, a 1920x1080 monitor with a 40-pixel taskbar at the bottom gives position
        /// (0,0) and size 1920x1040, so the taskbar stays visible.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.FromHandle(hwnd);
            System.Drawing.Rectangle workingArea = currentScreen.WorkingArea;
            System.Drawing.Rectangle monitorArea = currentScreen.Bounds;

            mmi.ptMaxPosition.x = Math.Abs(workingArea.Left - monitorArea.Left);
            mmi.ptMaxPosition.y = Math.Abs(workingArea.Top - monitorArea.Top);
            mmi.ptMaxSize.x = Math.Abs(workingArea.Right - workingArea.Left);
            mmi.ptMaxSize.y = Math.Abs(workingArea.Bottom - workingArea.Top);

            Marshal.StructureToPtr(mmi, lParam, true);
        }
        public void initUI()
        {
            // Clears the saved external path and persists the change before anything else reads
            // it.
            AppSettings.Settings.Default.externalPath = "";
            AppSettings.Settings.Default.Save();

            this.scanByFile = "";
            this.scanModeOperation = VisualImageFinder.Core.ScanMode.SystemScan;
            this.select = VisualImageFinder.Core.Selected.folder;
            if ((VisualImageFinder.Common.AppManager.IsAppLocalRegistered()) || (VisualImageFinder.Common.AppManager.IsAppRegistered()))
            {
                Registered.Content = "Registered";
            }
            else
            {
                Registered.Content = "Register Now";
            }
            // The pop-up manager is bound to the modal presenter and its content panel, and the
            // rest of the window uses it to show modal content.
            pop = new PopUpManager(this.modalPresenter, this.pnlModelContent);
        }
        /// <summary>
        /// Swaps between the 400 and 700 widths on every state change, whatever the new state is.
        /// wideLayout starts at 0, so the first change widens the controls and shows the
        /// group-in-progress text.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {

            if (wideLayout == 1)
            {
                bb.Width = 400;
                lstBoxAddPath.Width = 400;
                lstBoxAddFile.Width = 400;
                wideLayout = 0;
                txtGroupInProgress.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                bb.Width = 700;
                lstBoxAddPath.Width = 700;
                lstBoxAddFile.Width = 700;
                wideLayout = 1;
                txtGroupInProgress.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #endregion

        #region Clear

        /// <summary>
        /// Returns false and clears nothing unless the user answers Yes. Otherwise it clears the
        /// preview, the results, both path lists and the selected file, then returns true.
        /// </summary>
        private bool clearonModeChange()
        {
            if (CustomMessageBox.Show(win, "Warning! The scan results and the added paths will be cleared. Do you wish to change scan mode?", "PictureEcho", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return false;
            }
            ClearPreview();
            ClearList();
            lstBoxAddPath.Items.Clear();
            lstBoxAddFile.Items.Clear();
            scanByFile = "";
            return true;
        }

        /// <summary>
        /// Resets the result collections, counters and summary labels together so that they stay in
        /// step, and disables the buttons that act on results.
        /// </summary>
        private void ClearList()
        {
            lstVisualDuplicateImage.Clear();
            myImagesList.Clear();
            GroupNo = 0;
            duplicateImages = 0;
            wastedSpace = 0;
            txtTotalDuplicates.Text = "Duplicate Images (0)";
            txtTotalGroups.Text = "Total Groups (0)";
            txtWastedSpace.Text = "Wasted Space (0 B)";
            btnClearList.IsEnabled = false;
            btnSelectionOption.IsEnabled = false;
            btnSelectAction.IsEnabled = false;
        }

        private void ClearPreview()
        {
            imgPreview.Source = null;
        }

        #endregion

        #region FolderPanel Events
        /// <summary>
        /// Enter and Over both report Move so the panel accepts drops, while DragLeave does
        /// nothing.
        /// </summary>
        private void FolderPanel_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
        }
        private void FolderPanel_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
        }
        private void FolderPanel_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
        }

        #endregion
    }
}
