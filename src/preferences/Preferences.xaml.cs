/*
 * A settings panel tied to Settings.Default. The constructor copies the stored values into the
 * controls. Save writes them back and persists them, then raises the bubbling CancelAction event,
 * while Close raises the same event with nothing written. A radio group maps to the numeric
 * SearchOption, and seven check boxes map one to one to boolean settings, with captions built from
 * the extension settings. The excluded-folder list box round-trips through a StringCollection.
 */
#region Namespace

using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using VisualImageFinder.AppSettings;

#endregion

namespace VisualImageFinder.preferences
{
    /// <summary>
    /// Interaction logic for Preferences.xaml: the scan settings (date-taken window of the similar
    /// match, file types of the similar match, excluded folders), kept in Settings.Default.
    /// </summary>
    public partial class Preferences : UserControl
    {
        #region Constructor

        public Preferences()
        {
            InitializeComponent();
            // LoadSettings touches controls that InitializeComponent creates from the XAML, so it
            // must come second; called first, those fields would still be null.
            LoadSettings();
        }

        #endregion

        #region Load and save

        /// <summary>
        /// Puts the current settings into the controls.
        /// </summary>
        private void LoadSettings()
        {
            // SearchOption as SetScanParameters reads it: 1 = 0.3 minutes, 0 = 5 minutes,
            // 2 = 60 minutes, 3 = the date taken is not looked at.
            switch (Settings.Default.SearchOption)
            {
                // 0.3 minutes times 60 is 18 seconds, the span this radio button's name refers to.
                case 1:
                    rbWithin18Seconds.IsChecked = true;
                    break;
                case 2:
                    rbWithin60Minutes.IsChecked = true;
                    break;
                case 3:
                    rbIgnoreDateTaken.IsChecked = true;
                    break;
                // Any value outside 1 to 3, including 0 or an unexpected number, shows as the
                // five-minute option, and a later save writes it back as 0.
                default:
                    rbWithin5Minutes.IsChecked = true;
                    break;
            }

            // Captions are rebuilt on every load. For example, an extJPEG of ".jpg;.jpeg" shows as
            // "JPEG (.jpg, .jpeg)", and an empty setting shows "JPEG ()".
            chkJPEG.Content = "JPEG (" + ExtensionText(Settings.Default.extJPEG) + ")";
            chkGIF.Content = "GIF (" + ExtensionText(Settings.Default.extGIF) + ")";
            chkPNG.Content = "PNG (" + ExtensionText(Settings.Default.extPNG) + ")";
            chkTIFF.Content = "TIFF (" + ExtensionText(Settings.Default.extTIFF) + ")";
            chkMonochrome.Content = "Bitmap (" + ExtensionText(Settings.Default.extMonochromeBitmap) + ")";
            chkIcon.Content = "Icon (" + ExtensionText(Settings.Default.extICO) + ")";
            chkOthers.Content = "Others (" + ExtensionText(Settings.Default.extOthers) + ")";

            // Check states and captions come from separate settings, so a box can be checked even
            // when its extension list is empty.
            chkJPEG.IsChecked = Settings.Default.chkJPEG;
            chkGIF.IsChecked = Settings.Default.chkGIF;
            chkPNG.IsChecked = Settings.Default.chkPNG;
            chkTIFF.IsChecked = Settings.Default.chkTIFF;
            chkMonochrome.IsChecked = Settings.Default.chkMonochrome;
            chkIcon.IsChecked = Settings.Default.chkIcon;
            chkOthers.IsChecked = Settings.Default.chkOthers;

            // The list is cleared first so it holds only stored paths. Null or empty stored
            // entries are skipped rather than shown as blank rows.
            lstExcludedPaths.Items.Clear();
            if (Settings.Default.ExcludedPath != null)
            {
                foreach (string path in Settings.Default.ExcludedPath)
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        lstExcludedPaths.Items.Add(path);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the controls' values into the settings and stores them.
        /// </summary>
        private void SaveSettings()
        {
            // IsChecked is a nullable bool, so "== true" treats null as unchecked. If no radio
            // button is checked, SearchOption falls through to 0.
            if (rbWithin18Seconds.IsChecked == true)
            {
                Settings.Default.SearchOption = 1;
            }
            else if (rbWithin60Minutes.IsChecked == true)
            {
                Settings.Default.SearchOption = 2;
            }
            else if (rbIgnoreDateTaken.IsChecked == true)
            {
                Settings.Default.SearchOption = 3;
            }
            else
            {
                Settings.Default.SearchOption = 0;
            }

            // The same nullable comparison stores an indeterminate check box as false.
            Settings.Default.chkJPEG = chkJPEG.IsChecked == true;
            Settings.Default.chkGIF = chkGIF.IsChecked == true;
            Settings.Default.chkPNG = chkPNG.IsChecked == true;
            Settings.Default.chkTIFF = chkTIFF.IsChecked == true;
            Settings.Default.chkMonochrome = chkMonochrome.IsChecked == true;
            Settings.Default.chkIcon = chkIcon.IsChecked == true;
            Settings.Default.chkOthers = chkOthers.IsChecked == true;

            // An existing collection is reused and cleared, so the stored list becomes exactly the
            // list box items in display order. Blank entries that were skipped at load are
            // therefore gone after a save.
            StringCollection excluded = Settings.Default.ExcludedPath;
            if (excluded == null)
            {
                excluded = new StringCollection();
            }
            excluded.Clear();
            foreach (string path in lstExcludedPaths.Items)
            {
                excluded.Add(path);
            }
            // The assignment matters when a new collection was created; otherwise it sets the same
            // object back.
            Settings.Default.ExcludedPath = excluded;

            // Until this call, every change above lives only in memory.
            Settings.Default.Save();
        }

        /// <summary>
        /// ".jpg;.jpeg" -> ".jpg, .jpeg"
        /// </summary>
        private static string ExtensionText(string extensions)
        {
            if (string.IsNullOrEmpty(extensions))
            {
                return string.Empty;
            }
            // RemoveEmptyEntries drops empty pieces, so ";.png;;" becomes ".png" rather than ",
            // .png, , ".
            return string.Join(", ", extensions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        #endregion

        #region Events

        private void btnAddExcluded_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true
            };

            // Contains uses ordinary string equality, so only an identical path string is kept
            // out. A cancelled dialog adds nothing.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok && !lstExcludedPaths.Items.Contains(dialog.FileName))
            {
                lstExcludedPaths.Items.Add(dialog.FileName);
            }
        }

        private void btnRemoveExcluded_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. A removal changes only the list box
            // until Save writes it.
            if (lstExcludedPaths.SelectedIndex > -1)
            {
                lstExcludedPaths.Items.RemoveAt(lstExcludedPaths.SelectedIndex);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving comes first because RaiseEvent runs handlers synchronously, so any handler
            // that reads Settings.Default already sees the new values.
            SaveSettings();

            var newEventArgs = new RoutedEventArgs(Preferences.CancelActionEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Closes without saving.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Edits remain only in the controls; a new Preferences instance reloads from
            // Settings.Default in its constructor.
            var newEventArgs = new RoutedEventArgs(Preferences.CancelActionEvent);
            RaiseEvent(newEventArgs);
        }

        #endregion

        #region Routed Events

        //caller method for cancel action
        public event RoutedEventHandler CancelActionEventHandler
        {
            // The CLR event wraps the routed event, so a handler added here receives the same
            // bubbling CancelAction that an ancestor can catch with AddHandler.
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        //cancel action event
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Preferences));

        #endregion
    }
}
