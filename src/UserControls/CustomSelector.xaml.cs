/*
 * A WPF user control that lets the user build a list of folder locations, each optionally marked
 * to include its subfolders, and then hand that list to a host. The Add button opens an overlay
 * panel. Its path box is filled by typing or through a folder picker, and confirming appends a
 * FilterLocation to the bound collection. Retain and Leave set IsRetain and raise the bubbling
 * ProcessSelection routed event, so a parent handler reads IsRetain and LstFilteredLocations when
 * the event arrives. The close button raises CancelAction instead.
 */
#region Namespace

using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.WindowsAPICodePack.Dialogs;

#endregion

namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// Interaction logic for CustomSelector.xaml
    /// </summary>
    public partial class CustomSelector
    {
        #region Constructor

        public CustomSelector()
        {
            InitializeComponent();
            
            // The collection is created after InitializeComponent so that the list box already
            // exists. It then becomes the list box's DataContext, so later Add and RemoveAt calls
            // show up in the list without a manual refresh.
            this.LstFilteredLocations = new ObservableCollection<FilterLocation>();
            this.LbLocations.DataContext = this.LstFilteredLocations;            
        }

        #endregion

        #region Events

        /// <summary>
        /// Cancel the action
        /// </summary>
        private void btnCloseCustomSelector_Click(object sender, RoutedEventArgs e)
        {
            // The event bubbles from this control up through its ancestors, so the host that
            // subscribed through CancelActionEventHandler decides what closing means.
            var newEventArgs = new RoutedEventArgs(CustomSelector.CancelActionEvent);
            RaiseEvent(newEventArgs);
        }
        //event handler for adding filer locations
        private void BtnAddLocation_OnClick(object sender, RoutedEventArgs e)
        {
            // The overlay inputs are reset so that a previous entry does not carry over into the
            // new one.
            this.TbPath.Text = string.Empty;
            this.ChkIncludeChild.IsChecked = false;
            this.GrAddLocation.Visibility = Visibility.Visible;
        }
        //event handler for removing filer locations
        private void BtnRemoveLocation_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and the guard then makes the click do
            // nothing. The index lines up with the collection because the list box is bound
            // directly to it.
            var selectedIndex = this.LbLocations.SelectedIndex;
            if (this.LstFilteredLocations.Count >= 1 && selectedIndex > -1)
            {
                this.LstFilteredLocations.RemoveAt(selectedIndex);
            }
        }
        //event handler for retaining filer locations
        private void BtnRetain_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.LstFilteredLocations.Count == 0)
            {
                CustomMessageBox.Show("Please add some folder location to select.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // IsRetain is set before raising the event because routed handlers run synchronously
            // inside RaiseEvent and read the value there. Retain stores false.
            this.IsRetain = false;
            var routedEventArgs = new RoutedEventArgs(CustomSelector.ProcessSelectionEvent);
            RaiseEvent(routedEventArgs);
        }
        //event handler for leaving filer locations
        private void BtnLeave_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.LstFilteredLocations.Count == 0)
            {
                CustomMessageBox.Show("Please add some folder location to unselect.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Leave stores true, the opposite of Retain, before raising the same event.
            this.IsRetain = true;
            var routedEventArgs = new RoutedEventArgs(CustomSelector.ProcessSelectionEvent);
            RaiseEvent(routedEventArgs);
        }
        //event handler for folder selection
        private void BtnSelectFolder_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true
            };

            // The path box changes only when the user confirms the dialog, so cancelling keeps any
            // path that was typed by hand.
            var result = dialog.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
                this.TbPath.Text = dialog.FileName;
            }
        }
        //event handler for adding the location to the list
        private void BtnAddToList_OnClick(object sender, RoutedEventArgs e)
        {
            // Paths made only of whitespace are rejected, but an accepted path is stored exactly
            // as typed, without trimming.
            if (this.TbPath.Text.Trim() == string.Empty)
            {
                CustomMessageBox.Show("Please add folders/drives to scan.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The checkbox state is captured at the moment of adding. The overlay hides only on
            // success, so the user can still correct an empty path.
            this.LstFilteredLocations.Add(new FilterLocation { Path = TbPath.Text, IsIncludeChild = this.ChkIncludeChild.IsChecked.Value });
            this.GrAddLocation.Visibility = Visibility.Hidden;
        }
        //event handler for cancelling overlay window
        private void BtnCancelOverlay_OnClick(object sender, RoutedEventArgs e)
        {
            this.GrAddLocation.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Routed Events

        //caller method for cancel action
        public event RoutedEventHandler CancelActionEventHandler
        {
            // Subscriptions go through WPF's routed-event store, so handlers attached on an
            // ancestor also receive this event.
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        //cancel action event
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomSelector));

        //caller method for process selection
        public event RoutedEventHandler ProcessSelectionEventHandler
        {
            add { AddHandler(ProcessSelectionEvent, value); }
            remove { RemoveHandler(ProcessSelectionEvent, value); }
        }
        //process selection event
        public static readonly RoutedEvent ProcessSelectionEvent = EventManager.RegisterRoutedEvent("ProcessSelection", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomSelector));
        #endregion

        #region Fields
        //to find out the selection if it is retain or discard
        public bool IsRetain = false;                
        //colection to bind locations in list box
        public ObservableCollection<FilterLocation> LstFilteredLocations;        
        #endregion

        #region Class

        /// <summary>
        /// Filtered location class
        /// </summary>
        public class FilterLocation
        {
            public string Path { get; set; }
            public string DisplayPath
            {
                get
                {
                    // For example, Path "C:\Photos" with IsIncludeChild true displays as
                    // "C:\Photos\*", while Path itself stays unchanged.
                    if (this.IsIncludeChild)
                    {
                        return Path + @"\*";
                    }

                    return Path;
                }
            }
            public bool IsIncludeChild { get; set; }

        }

        #endregion
    }
}
