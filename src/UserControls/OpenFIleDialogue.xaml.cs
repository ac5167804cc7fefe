/*
 * Shows a folder picker: a tree of cloud-storage folders, known user folders and ready non-CD
 * drives, where each folder loads its subfolders only when it is first expanded. Selecting a tree
 * item appends its path to the shared `selected` list. The lvDataBinding list view displays that
 * list, and each row has a button that removes its entry. Confirming copies the paths into
 * selectedFolderPaths and then raises the bubbling RegisterAction routed event. Closing raises
 * CancelAction, and btnCloseDialogue_Click first asks for confirmation when the list is not empty.
 * A host element subscribes to these events and reads selectedFolderPaths after RegisterAction.
 */
using Microsoft.Win32;
using System;
using VisualImageFinder.Common;
using VisualImageFinder.Model;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;
#pragma warning disable 1591

namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// Interaction logic for OpenFIleDialogue.xaml
    /// </summary>

    public partial class OpenFIleDialogue : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {

        #region Public Properties
        /// <summary>
        /// Stays null until CollectSelectedFolderPaths runs, and each call replaces it with a new
        /// list. A host should read it only after RegisterAction has been raised.
        /// </summary>
        public List<string> selectedFolderPaths{ get; set; }
        public string SelectedImagePath { get; set; }
        #endregion

        #region Route Events

        /// <summary>
        /// CLR wrapper over the CancelAction routed event, so XAML and code can subscribe with
        /// ordinary event syntax. Because the event bubbles, a handler on any ancestor element also
        /// receives it.
        /// </summary>
        public event RoutedEventHandler CancelActionEventHandler
        {
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        /// <summary>
        /// CLR wrapper over the RegisterAction routed event. It is raised only after the selected
        /// paths have been copied into selectedFolderPaths.
        /// </summary>
        public event RoutedEventHandler RegisterActionEventHandler
        {
            add { AddHandler(RegisterActionEvent, value); }
            remove { RemoveHandler(RegisterActionEvent, value); }
        }
        #endregion

        # region variables Declaration

        
        /// <summary>
        /// Guards treeView1_Loaded so the root nodes are added once per instance. WPF can raise
        /// Loaded again, for example when the control is re-added to the visual tree, and without
        /// this guard the roots would be duplicated.
        /// </summary>
        int iteration = 0;
        
        /// <summary>
        /// Registered once per type. Bubble routing lets a parent window handle it without holding
        /// a reference to this control.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(OpenFIleDialogue));

        public static readonly RoutedEvent RegisterActionEvent = EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(OpenFIleDialogue));

        Dictionary<TreeViewItem, string> selectedItems = new Dictionary<TreeViewItem, string>();
        public List<string> selecionMade = new List<string>();
        /// <summary>
        /// The single source of truth for chosen folders. Tree selection appends to it, the remove
        /// buttons delete from it, the list view displays it and CollectSelectedFolderPaths reads
        /// it.
        /// </summary>
        public List<CheckedPaths> selected = new List<CheckedPaths>();
        /// <summary>
        /// Placeholder child, which is null, added to every unexpanded node so the tree shows an
        /// expander arrow before the real subfolders are read. folder_Expanded recognises it by
        /// reference comparison with this field.
        /// </summary>
        object dummyNode = null;
        #endregion
        // Constructor
        public OpenFIleDialogue()
        {
            InitializeComponent();
        }
        private bool IsBadFolder(CheckedPaths currentItem)
        {
            List<string> retVal = new List<string>();
            retVal.Add("RECYCLE.BIN");
            retVal.Add("System Volume Information");

            foreach (var item in selected)
            {
                foreach(var dir in retVal)
                {
                    if (currentItem.path.ToLower().Contains(dir.ToLower()))
                    {
                       
                        return false;
                    }
                }
            }
            return true;
        }

        /*Delegate Calls this function when anbody clicked on treeviewer*/
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Marks the event handled so an enclosing element's SelectedItemChanged handler does
            // not also react to it.
            e.Handled = true;
            TreeViewItem treeViewItem = treeView1.SelectedItem as TreeViewItem;
            if (treeViewItem == null)
                return;

            treeViewItem.Focus();
            Keyboard.Focus(treeViewItem);
            // Runs before the path is added. The colours therefore reflect whether the folder was
            // already in the list before this click.
            ChangeSelectedState(treeViewItem);
            CheckedPaths apath = new CheckedPaths();

            apath.path = treeViewItem.Tag.ToString();

            // The recycle bin and System Volume Information are matched case-insensitively
            // anywhere in the path and never added. ChangeSelectedState has already recoloured the
            // item by then.
            if(apath.path.ToLower().Contains("$RECYCLE.BIN".ToLower()))
            {
                return;
            }
            
            if (apath.path.ToLower().Contains("System Volume Information".ToLower()))
            {
                return;
            }

            // A path that is not yet listed is appended. Selecting a path that is already listed
            // leaves the list unchanged and only resets the item's colours, so the list never
            // holds duplicate paths.
            if (IsFolderNotSelected(apath))
            {
                selected.Add(apath);
              

            }
            else
            {
                Unselect(treeViewItem);
            }





            // The list view's source is a plain List, which raises no change notifications.
            // Without Refresh, the added entry would not appear.
            lvDataBinding.Items.Refresh();
            lvDataBinding.ItemsSource = selected;
        }
        /// <summary>
        /// Compares the item's string Tag with every listed path using exact, case-sensitive
        /// equality. For example, "C:\Photos" and "c:\photos" count as different folders.
        /// </summary>
        public bool IsFolderNotSelected(TreeViewItem tItem)
        {
            foreach (var item in selected)
            {
                if ((string)tItem.Tag == item.path)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the normalised full path exactly equals the path of one of the
        /// Environment.SpecialFolder values. Values whose folder does not exist on this machine
        /// resolve to an empty string and so never match.
        /// </summary>
        bool IsSpecialFolder(string path)
        {
            bool retVal;
            DirectoryInfo info = new DirectoryInfo(path);
            retVal = false;
            foreach (Environment.SpecialFolder folderValue in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                if (info.FullName == Environment.GetFolderPath(folderValue))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Any exception, from resolving the Videos folder or from building the DirectoryInfo,
        /// yields false instead of propagating. The comparison uses the raw input string, not a
        /// normalised path.
        /// </summary>
        bool IsVideoFolder(string path)
        {
            bool result = false;
            try
            {
                DirectoryInfo info = new DirectoryInfo(path);
                String pathtobeTested = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Videos);
                if (path == pathtobeTested)
                {
                    result = true;
                }

            }
            catch (Exception)
            {

                result = false;
            }
            return result;
        }
        /// <summary>
        /// Exact string comparison against the Downloads known folder, with no exception handling.
        /// An invalid path string throws from the DirectoryInfo constructor.
        /// </summary>
        bool IsDownloadFolder(string path)
        {
            bool retVal = false;
            DirectoryInfo info = new DirectoryInfo(path);
            String pathtobeTested = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Downloads);
            if (path == pathtobeTested)
            {
                retVal = true;
            }
            return retVal;
        }
        string ISOneDrivePath()
        {
            string path = "";
            try
            {
                path = string.Format((string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\OneDrive", "UserFolder", "Return this default if NoSuchName does not exist."));
                return path;

            }
            catch (Exception)
            {
                return path;
            }
        }
        bool IsDropBox(string path)
        {
            bool retVal = false;
            DirectoryInfo info = new DirectoryInfo(path);
            String pathtobeTested = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Downloads);
            if (path == pathtobeTested)
            {
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// Linear scan with case-sensitive equality, matching the comparison the TreeViewItem
        /// overload of IsFolderNotSelected uses.
        /// </summary>
        bool IsFolderAlreadySelected(string path)
        {
            foreach (var item in selected)
            {
                if (path == item.path)
                {
                    return true;
                }

            }
            return false;
        }
        public bool IsFolderNotSelected(CheckedPaths currentItem)
        {
            bool retVal = true;
            if (IsFolderAlreadySelected(currentItem.path))
            {
                retVal = false;
            }
            else
            {
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// Deselect a tree view item.
        /// </summary>
        /// <param name="treeViewItem"></param>
        void Deselect(TreeViewItem treeViewItem)
        {
            var converter = new BrushConverter();

            // Selection Color       
            treeViewItem.Background = (Brush)converter.ConvertFrom("#eeeeee");

            // Font color
            treeViewItem.Foreground = Brushes.White;
        }

        /// <summary>
        /// Unselect tree view item.
        /// </summary>
        /// <param name="treeViewItem"></param>
        void Unselect(TreeViewItem treeViewItem)
        {
            // Color
            treeViewItem.Background = Brushes.Transparent;

            // Forma color
            treeViewItem.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Change a tree view item status.
        /// </summary>
        /// <param name="treeViewItem"></param>
        void ChangeSelectedState(TreeViewItem treeViewItem)
        {
            // An item whose Tag is already in `selected` gets the black selected look and returns
            // early. Otherwise Deselect applies the light grey background.
            if (!IsFolderNotSelected(treeViewItem))
            {
                // Color for Selected
                treeViewItem.Background = Brushes.Black;

                // Font Color for Selected
                treeViewItem.Foreground = Brushes.White;
                return;
            }
            Deselect(treeViewItem);

        }
        /// <summary>
        /// Builds a fresh list in the order the folders were chosen and stores it in the public
        /// property. When `selected` is empty, the result is an empty list, not null.
        /// </summary>
        public List<string> CollectSelectedFolderPaths()
        {
            selectedFolderPaths = new List<string>();
            foreach (var item in selected)
            {
                selectedFolderPaths.Add(item.path);
            }
            return selectedFolderPaths;
        }
        void btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            // First call the Function for populating the Selected Paths
            // Then Invoke RoutedEvent
            CollectSelectedFolderPaths();
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RegisterActionEvent);
            RaiseEvent(newEventArgs);
        }
        void btnCloseDialogue_Click(object sender, RoutedEventArgs e)
        {
            // Close Dialogue When User clicked on the Close Button
            // New Routed Event Args - CancelActionEvent

            if (selected.Count != 0)
            {


                MessageBoxResult mresult = CustomMessageBox.Show("Drives/Folders are not added for scan! Do you wish to close without adding Drives/Folders", "PictureEcho", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (mresult == MessageBoxResult.Yes)
                {
                    RoutedEventArgs newEventArgs = new RoutedEventArgs(CancelActionEvent);
                    RaiseEvent(newEventArgs);
                    return;
                }
                else
                {
                    return;
                }
            }
            RoutedEventArgs neweventArgs = new RoutedEventArgs(CancelActionEvent);
            RaiseEvent(neweventArgs);
        }

        /*Load The Explorer Of Picture Echo*/
        void treeView1_Loaded(object sender, RoutedEventArgs e)
        {
            CheckedPaths apath = new CheckedPaths();

            // Runs its body exactly once per instance: iteration starts at 0 and is incremented at
            // the end, so later Loaded events skip the whole block.
            while(iteration == 0)
            {
                // Load The OneDrive

                // How to obtain One Drive
                string parent = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.Favorites)).ToString();
                string oneDrivePath = parent + "\\OneDrive";
                string DropBoxPath = parent +  "\\Dropbox";

                
                if(Directory.Exists(oneDrivePath))
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = "OneDrive";
                    item.Tag = oneDrivePath;
                    apath.path = item.Tag.ToString();
                    // Every root gets the placeholder child and the shared expand handler, so its
                    // subfolders are read from disk only on first expansion.
                    item.Items.Add(dummyNode);
                    item.Expanded += new RoutedEventHandler(folder_Expanded);

                    treeView1.Items.Add(item);
                }

                if (Directory.Exists(DropBoxPath))
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = "Dropbox";
                    item.Tag = DropBoxPath;
                    apath.path = item.Tag.ToString();
                    item.Items.Add(dummyNode);
                    item.Expanded += new RoutedEventHandler(folder_Expanded);

                    treeView1.Items.Add(item);
                }

                string desktopFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Desktop);
                TreeViewItem desktopItem = new TreeViewItem();
                desktopItem.Header = "Desktop";
                desktopItem.Tag = desktopFolder;
                apath.path = desktopItem.Tag.ToString();
                desktopItem.Items.Add(dummyNode);
                desktopItem.Expanded += new RoutedEventHandler(folder_Expanded);
                treeView1.Items.Add(desktopItem);

                string documentFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Documents);
                TreeViewItem docsItem = new TreeViewItem();
                docsItem.Header = "Document";
                docsItem.Tag = documentFolder;
                apath.path = docsItem.Tag.ToString();
                docsItem.Items.Add(dummyNode);
                docsItem.Expanded += new RoutedEventHandler(folder_Expanded);
                treeView1.Items.Add(docsItem);

                
                string musicFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Music);
                TreeViewItem musicItem = new TreeViewItem();
                musicItem.Header = "Music";
                musicItem.Tag = musicFolder;
                apath.path = musicItem.Tag.ToString();
                musicItem.Items.Add(dummyNode);
                musicItem.Expanded += new RoutedEventHandler(folder_Expanded);
                treeView1.Items.Add(musicItem);

                string pictureFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Pictures);
                TreeViewItem picItem = new TreeViewItem();
                picItem.Header = "Pictures";
                picItem.Tag = pictureFolder;
                apath.path = picItem.Tag.ToString();
                picItem.Items.Add(dummyNode);
                picItem.Expanded += new RoutedEventHandler(folder_Expanded);
                treeView1.Items.Add(picItem);

                string videosFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Videos);
                TreeViewItem videoItem = new TreeViewItem();
                videoItem.Header = "Videos";
                videoItem.Tag = videosFolder;
                apath.path = videoItem.Tag.ToString();
                videoItem.Items.Add(dummyNode);
                videoItem.Expanded += new RoutedEventHandler(folder_Expanded);
                treeView1.Items.Add(videoItem);

                string downloadFolder = VisualImageFinder.Common.KnownFolders.GetPath(KnownFolder.Downloads);
                TreeViewItem downloadsItem = new TreeViewItem();
                downloadsItem.Header = "Downloads";
                downloadsItem.Tag = downloadFolder;
                apath.path = desktopItem.Tag.ToString();
                downloadsItem.Items.Add(dummyNode);
                downloadsItem.Expanded += new RoutedEventHandler(folder_Expanded);
                
                treeView1.Items.Add(downloadsItem);

                // Only drives reporting IsReady are listed, so removable drives with no media are
                // skipped, and CD-ROM drives are skipped as well. Header and Tag hold the root
                // name, for example "C:\".
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                int length = allDrives.Length - 1;
                for (var j = 0; j <= length; j++)
                {
                    if (allDrives[j].IsReady)
                    {
                        if(allDrives[j].DriveType != DriveType.CDRom)
                        {
                            TreeViewItem adrive = new TreeViewItem();
                            adrive.Header = allDrives[j].Name;
                            adrive.Tag = allDrives[j].Name;
                            apath.path = adrive.Tag.ToString();
                            adrive.FontWeight = FontWeights.Normal;
                            adrive.Items.Add(dummyNode);
                            adrive.Expanded += new RoutedEventHandler(folder_Expanded);
                            treeView1.Items.Add(adrive);
                        }
                        

                    }
                }
                iteration++;
            }


            

        }
        void folder_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            // The node is populated only on first expansion: the only child must be the
            // placeholder. Once real subfolders or nothing have replaced it, later expansions do
            // nothing.
            if(item.Items.Count == 1 && item.Items[0]== dummyNode)
            {
                /*remove the previous dummynode in the Sub-Node*/
                item.Items.Clear();//we are cleaning the subnodeds
                // Any failure while listing, such as a directory the user may not read, is
                // swallowed. The node then stays empty, and because the placeholder is already
                // cleared it is never retried.
                try
                {
                    foreach (string s in Directory.GetDirectories(item.Tag.ToString()))
                    {
                        TreeViewItem subitem = new TreeViewItem();
                        // Shows only the last path segment. For example, "C:\Users\Pictures" gets
                        // the header "Pictures" while the Tag keeps the full path.
                        subitem.Header = s.Substring(s.LastIndexOf("\\") + 1);
                        subitem.Tag = s;
                        subitem.FontWeight = FontWeights.Normal;

                        //after cleaning the selected Subnode we are populating with the folders that has been clicked
                        subitem.Items.Add(dummyNode);
                        subitem.Expanded += new RoutedEventHandler(folder_Expanded);
                        item.Items.Add(subitem);
                        

                    }

                }
                catch (Exception)
                { 
                    
                }
            }
        }
        /// <summary>
        /// Unlike btnCloseDialogue_Click, this raises CancelAction immediately, with no
        /// confirmation even when folders are listed.
        /// </summary>
        void btnCloseAddFolders_Click(object sender, RoutedEventArgs e)
        {
            // Close Dialogue When User clicked on the Close Button
            // New Routed Event Args - CancelActionEvent
            RoutedEventArgs NewEventArgs = new RoutedEventArgs(CancelActionEvent);
            RaiseEvent(NewEventArgs);
        }
        void btnRemoveFOlders_Click(object sender, RoutedEventArgs e)
        {
            
            // The row button's DataContext is the CheckedPaths entry bound to that list-view row,
            // so this removes exactly that entry from `selected`.
            var item = (sender as Button).DataContext as CheckedPaths;
            selected.Remove(item);
            lvDataBinding.ItemsSource = selected;
            // Needed because List<T> gives the list view no removal notification. Reassigning the
            // same instance as ItemsSource alone does not refresh it.
            lvDataBinding.Items.Refresh();


        }

        void treeView1_SelectedItemChanged_1(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }
    }

}
