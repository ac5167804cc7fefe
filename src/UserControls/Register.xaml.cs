/*
 * Lets the user enter a licence email and key, checks them, and records a successful registration
 * in the registry, either through an online check or locally when there is no connection. The
 * constructor reads the registry-backed registration state to decide whether the form starts
 * editable or shows the stored licence read-only. The register click handler runs the input checks
 * in order, stopping at the first failure, before any registry write. Online and local
 * registration both update the same controls and the public applicationStatus field. The control
 * raises bubbling CancelAction and RegisterAction routed events so a containing view can close it
 * or react to a completed registration.
 */
namespace VisualImageFinder.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using VisualImageFinder.Common;

    /// <summary>
    /// Interaction logic for Register.xaml
    /// </summary>
    public partial class Register : UserControl
    {
        /// <summary>
        /// CancelAction Event Raised when the view is closed
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Register));

        /// <summary>
        /// RegisterAction Event Raised when Register Acction Complited
        /// </summary>
        public static readonly RoutedEvent RegisterActionEvent = EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Register));

        /// <summary>
        /// Application Status / Registration etc
        /// </summary>
        public AppStatus applicationStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="Register" /> class.
        /// </summary>
        public Register()
        {
            // InitializeComponent must run first, because every statement below touches controls
            // it creates from the XAML.
            this.InitializeComponent();
            try
            {
                // Either a local or an online registration counts. In that case the stored email
                // and key are shown in borderless, disabled boxes, and the register and buy
                // controls are hidden.
                if (AppManager.IsAppLocalRegistered() || AppManager.IsAppRegistered())
                {
                    this.txtRegEmail.IsEnabled = false;
                    this.txtRegEmail.BorderThickness = new Thickness(0.0);
                    this.txtRegEmail.Text = Convert.ToString(RegistryHelper.GetRegistryKeyValue("RegisteredEmail"));
                    this.txtRegKey.IsEnabled = false;
                    this.txtRegKey.BorderThickness = new Thickness(0.0);
                    this.txtRegKey.Text = Convert.ToString(RegistryHelper.GetRegistryKeyValue("RegisteredKey"));
                    this.btnRegister.Visibility = Visibility.Hidden;
                    this.txtbuyTxt.Visibility = Visibility.Hidden;
                    this.btnBuyNow.Visibility = Visibility.Hidden;
                    this.registeredLicence.Text = "Your License Information";
                }
                else
                {
                    this.txtRegEmail.IsEnabled = true;
                    this.txtRegKey.IsEnabled = true;
                    this.btnRegister.Visibility = Visibility.Visible;
                    this.txtbuyTxt.Visibility = Visibility.Visible;
                    this.btnBuyNow.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the registration state is shown to the user, and the
                // form is left as the XAML defined it.
                MessageBox.Show(ex.Message.ToString(), "Picture Echo", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// When Cancel event is occurred
        /// </summary>
        public event RoutedEventHandler CancelActionEventHandler
        {
            // Handlers are stored in the routed event system rather than a delegate field, so a
            // parent can also listen for the bubbling CancelAction event without holding this
            // control.
            add { this.AddHandler(CancelActionEvent, value); }
            remove { this.RemoveHandler(CancelActionEvent, value); }
        }

        /// <summary>
        /// When register event is occurred
        /// </summary>
        public event RoutedEventHandler RegisterActionEventHandler
        {
            // Works like the cancel accessor; the event is raised by the register click handler
            // after it shows its result message.
            add { this.AddHandler(RegisterActionEvent, value); }
            remove { this.RemoveHandler(RegisterActionEvent, value); }
        }

        /// <summary>
        /// Register Button Click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // The email is normalised to lower case and the key to upper case. These normalised
            // values are what get validated, compared with the invalid-key list and written to the
            // registry.
            string key = this.txtRegEmail.Text.Trim().ToLower();
            string registeredKey = this.txtRegKey.Text.Trim().ToUpper();

            // Empty or whitespace-only input becomes length zero after trimming and is rejected
            // before the costlier checks run.
            if (key.Length < 1)
            {
                CustomMessageBox.Show(this.Parent as Window, "Please enter your registered email address", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (registeredKey.Length < 1)
            {
                CustomMessageBox.Show(Application.Current.MainWindow, "Please enter your registered License Key.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!Regex.IsMatch(key, @"\A(?:[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?)\Z"))
            {
                CustomMessageBox.Show(Application.Current.MainWindow, "Please enter your valid email address.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // This is only a shape check on hyphen-separated groups. For example, AAAA-BBBB-CCCC
            // gives 3 parts and is rejected, AAAA-BBBB-CCCC-DDDD gives 4 and passes, and A-B-C-
            // also gives 4 because the trailing empty part is counted.
            if (registeredKey.Split('-').Count() < 4)
            {
                CustomMessageBox.Show(Application.Current.MainWindow, "Please enter your valid License Key.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The email and key must pass LicenseManager's check before anything is written. A
            // failure goes straight to the error box in the else branch.
            bool isValidSerialKey = LicenseManager.ValidateKey(key, registeredKey);
            if (isValidSerialKey)
            {
                var resultMessage = string.Empty;
                try
                {
                    var isChanged = true;

                    // The registry value holds a comma-separated list of keys that are refused
                    // even if they pass LicenseManager. An empty or missing value leaves isChanged
                    // true.
                    var value = Convert.ToString(RegistryHelper.GetRegistryKeyValue("InvalidKeys"));
                    if (value != string.Empty)
                    {
                        if (value.Split(',').Count() > 0)
                        {
                            // Entries are compared exactly as stored, with no trimming and
                            // case-sensitive, against the upper-cased key. For example, a stored
                            // list of K1,K2 rejects K2, but K1, K2 with a space would not match
                            // K2.
                            List<string> keys = new List<string>(value.Split(','));
                            if (keys.Contains(registeredKey))
                            {
                                resultMessage = "Please enter a valid serial key.";
                                isChanged = false;
                            }
                            else
                            {
                                isChanged = true;
                            }
                        }
                        else if (value == registeredKey)
                        {
                            resultMessage = "Please enter a valid serial key.";
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }

                    if (isChanged)
                    {
                        // A reachable network selects the online check; otherwise the key is
                        // accepted locally without any server response.
                        var networkconnection = Functions.CheckForInternetConnection();
                        if (networkconnection)
                        {
                            // The returned string replaces resultMessage. DoOnlineRegistration
                            // overwrites the value it is passed on both branches.
                            resultMessage = this.DoOnlineRegistration(key, registeredKey, resultMessage);
                        }
                        else
                        {
                            this.DoLocalRegistration(key, registeredKey, ref resultMessage);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while checking the list or registering ends the handler with
                    // no message and no RegisterAction event.
                    return;
                }

                // This message is shown with an information icon even when it carries a rejection,
                // such as a key found in the invalid list or a failed online check.
                CustomMessageBox.Show(Application.Current.MainWindow, string.Format("{0}", resultMessage), "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Information);
                // DoLocalRegistration is the only method here that disables btnRegister, so a
                // local registration does not raise RegisterAction. The online path and a listed
                // key do raise it while the button stays enabled.
                if (this.btnRegister.IsEnabled)
                {
                    RoutedEventArgs newEventArgs = new RoutedEventArgs(RegisterActionEvent);
                    this.RaiseEvent(newEventArgs);
                }
            }
            else
            {
                CustomMessageBox.Show("Your Registered Email Or Serial Key is Invalid.", "PictureEcho", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The do online registration.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="registeredKey">
        /// The registered key.
        /// </param>
        /// <param name="resultMessage">
        /// The result message.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private string DoOnlineRegistration(string key, string registeredKey, string resultMessage)
        {
            AppManagerResponse response;
            // The response supplies the success flag, the message shown to the user and the new
            // application status.
            response = AppManager.OnlineVerifyKey(key, registeredKey);
            if (response.Success)
            {
                resultMessage = response.Message;
                this.txtRegEmail.IsEnabled = false;
                this.txtRegKey.IsEnabled = false;
                this.txtbuyTxt.Visibility = Visibility.Hidden;
                this.btnBuyNow.Visibility = Visibility.Hidden;
                this.btnRegister.Visibility = Visibility.Hidden;
                this.registeredLicence.Text = "Your License Information";
                // On success both the online and offline flags are set along with the credentials.
                // That lets the constructor's registration check show the stored licence the next
                // time the form opens.
                RegistryHelper.SetRegistryKeyValue("IsOnlineRegistered", true);
                RegistryHelper.SetRegistryKeyValue("IsOfflineRegistered", true);
                RegistryHelper.SetRegistryKeyValue("RegisteredEmail", key);
                RegistryHelper.SetRegistryKeyValue("RegisteredKey", registeredKey);
                this.applicationStatus = response.Status;
            }
            else
            {
                // On failure nothing is written to the registry, and the inputs and buy controls
                // are made available again so the user can retry.
                this.applicationStatus = response.Status;
                resultMessage = response.Message;
                this.txtRegEmail.IsEnabled = true;
                this.txtRegKey.IsEnabled = true;
                this.btnRegister.Visibility = Visibility.Visible;
                this.txtbuyTxt.Visibility = Visibility.Visible;
                this.btnBuyNow.Visibility = Visibility.Visible;
            }

            return resultMessage;
        }

        /// <summary>
        /// The do local registration.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="registeredKey">
        /// The registered key.
        /// </param>
        /// <param name="resultMessage">
        /// The result message.
        /// </param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void DoLocalRegistration(string key, string registeredKey, ref string resultMessage)
        {
            // No server is contacted here; the key is accepted on the strength of the checks in
            // the click handler alone. Only the offline flag is set, and IsOnlineRegistered is
            // left as it was.
            this.applicationStatus = AppStatus.LocalRegistered;
            RegistryHelper.SetRegistryKeyValue("IsOfflineRegistered", true);
            RegistryHelper.SetRegistryKeyValue("RegisteredEmail", key);
            RegistryHelper.SetRegistryKeyValue("RegisteredKey", registeredKey);
            // The message is returned through the ref parameter so the caller can show it after
            // the try block.
            resultMessage = "Congratulations! You have unlocked the Pro version of PictureEcho.";
            this.registeredLicence.Text = "Your License Information";
            this.txtRegEmail.IsEnabled = false;
            this.txtRegKey.IsEnabled = false;
            // Disabling, not just hiding, the button is what stops the caller from raising
            // RegisterAction after a local registration.
            this.btnRegister.IsEnabled = false;
            this.btnRegister.Visibility = Visibility.Hidden;
            this.txtbuyTxt.Visibility = Visibility.Hidden;
            this.btnBuyNow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Buy Now Button Click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            // A purchase address from the application settings takes precedence; the built-in
            // address is used only when that setting is null or empty.
            if (string.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.PurchasePath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.store.example/register"));
            }
            else
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.PurchasePath));
            }
        }

        /// <summary>
        /// Cancel Button Click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Raising the bubbling CancelAction event leaves it to the parent to close or remove
            // this control.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CancelActionEvent);
            this.RaiseEvent(newEventArgs);
        }
    }
}
