/*
 * Shows registration details in two text boxes and turns its buttons into links that open pages.
 * When the app is registered (locally or otherwise), the details are read from the registry; when
 * it is not, fixed sample values are shown. Closing does not remove the control itself; it raises
 * a bubbling CancelAction routed event that a parent element must handle. Each link handler reads
 * one setting, uses a built-in address when that setting is null or empty, and passes the address
 * to Process.Start, ignoring any exception.
 */
using VisualImageFinder.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using VisualImageFinder.AppSettings;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace VisualImageFinder.UserControls {
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : UserControl {
        /// <summary>
        /// Bubble routing lets any ancestor in the visual tree handle the close request, not only
        /// code holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent =
            EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(About));

        /// <summary>
        /// Wrapper that maps += and -= onto the routed event, so XAML and code can subscribe the
        /// usual way.
        /// </summary>
        public event RoutedEventHandler CancelActionEventHandler {
            add { this.AddHandler(CancelActionEvent, value); }
            remove { this.RemoveHandler(CancelActionEvent, value); }
        }

        public About() {
            this.InitializeComponent();
            // Must follow InitializeComponent, because txtEmail and txtKey exist only after it
            // runs.
            loadRegInfo();
        }

        void loadRegInfo() {
            try {
                // Either check is enough to show stored values. Both branches set both boxes, so
                // the boxes stay unset only if an exception is thrown partway.
                if (AppManager.IsAppLocalRegistered() || (AppManager.IsAppRegistered())) {
                    // Convert.ToString returns an empty string for a null value, so a missing
                    // registry entry leaves the box blank instead of throwing.
                    txtEmail.Text = Convert.ToString(RegistryHelper.GetRegistryKeyValue("RegisteredEmail"));
                    txtKey.Text = Convert.ToString(RegistryHelper.GetRegistryKeyValue("RegisteredKey"));
                }
                else {
                    txtEmail.Text = "Example@Renrino.com";
                    txtKey.Text = "0000-0000-0000";
                }
            }
            catch (Exception ex) {
                // Any failure in the checks or the registry read is shown in a message box and
                // does not stop the control from being built.
                MessageBox.Show(ex.Message.ToString(), "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void btnCloseAbout_Click(object sender, RoutedEventArgs e) {
            // The args carry CancelActionEvent, so raising them reaches handlers added through
            // CancelActionEventHandler and any ancestor listening for the event.
            RoutedEventArgs evntArgs = new RoutedEventArgs(CancelActionEvent);
            RaiseEvent(evntArgs);
        }

        private void btnSiteLink_Click(object sender, RoutedEventArgs e) {
            try {
                // A configured SitePath wins; only a null or empty value falls back to the
                // built-in address.
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.SitePath)) {
                    Process.Start(new ProcessStartInfo("https://www.app-home.example"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.SitePath));
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Uses the same SitePath setting and fallback as btnSiteLink_Click, so both buttons open
        /// the same target.
        /// </summary>
        private void btnConnectOnSocialMedia_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.SitePath)) {
                    Process.Start(new ProcessStartInfo("https://www.app-home.example"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.SitePath));
                }
            }
            catch (Exception) {
            }
        }

        private void btnSupport_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.SupportPath)) {
                    Process.Start(new ProcessStartInfo("https://app-home.example/support"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.SupportPath));
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// The Uninstall setting is passed unchanged, so any target Process.Start accepts will be
        /// opened.
        /// </summary>
        private void btnUninstall_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.Uninstall)) {
                    Process.Start(new ProcessStartInfo("https://app-home.example/uninstall"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.Uninstall));
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same fallback pattern, keyed on the PrivacyPolicy setting.
        /// </summary>
        private void btnPrivacyPolick_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.PrivacyPolicy)) {
                    Process.Start(new ProcessStartInfo("https://app-home.example/privacy_policy"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.PrivacyPolicy));
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same fallback pattern, keyed on the EULA setting.
        /// </summary>
        private void btnEULA_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.EULA)) {
                    Process.Start(new ProcessStartInfo("https://app-home.example/eula"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.EULA));
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same fallback pattern, keyed on the TermofServices setting. A failure to start is caught
        /// and the click has no visible effect.
        /// </summary>
        private void btnTermServices_Click(object sender, RoutedEventArgs e) {
            try {
                if (String.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.TermofServices)) {
                    Process.Start(new ProcessStartInfo("https://app-home.example/termsofservice"));
                }
                else {
                    Process.Start(new ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.TermofServices));
                }
            }
            catch (Exception) {
            }
        }
    }
}
