/*
 * Code-behind for a help panel whose buttons open help resources and close the panel. The FAQ and
 * support buttons start the path stored in settings and fall back to a fixed address when that
 * setting is empty. The video button does nothing when no path is configured. Closing is signalled
 * by raising a bubbling routed event that a containing element handles, and a second bubbling
 * event for a register action is declared alongside it.
 */
#region Namespace

using System.Windows;
using System.Diagnostics;
using VisualImageFinder.AppSettings;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace VisualImageFinder.UserControls

{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help
    {
        #region Control

        public Help()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Close the expanded action window
        /// </summary>
        private void btnCloseDialogue_Click(object sender, RoutedEventArgs e)
        {
            // The event bubbles from this control up the element tree, so the host that shows this
            // panel decides how to close it by handling CancelAction.
            var newEventArgs = new RoutedEventArgs(Help.CancelActionEvent);
            RaiseEvent(newEventArgs);
        }

        private void btnFAQS_Click(object sender, RoutedEventArgs e)
        {
            // IsNullOrEmpty treats an unset setting and an empty one alike, so either opens the
            // fixed FAQ address.
            if (string.IsNullOrEmpty(Settings.Default.FAQPath))
            {
                Process.Start(new ProcessStartInfo("https://www.product-help.example/faqs"));
            }
            else
            {
                Process.Start(new ProcessStartInfo(Settings.Default.FAQPath));
            }
        }

        private void btnVideoToturial_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other two buttons, this one has no fallback, so an empty path makes the
            // click do nothing.
            if (!string.IsNullOrEmpty(Settings.Default.VedeoPath))
            {
                Process.Start(new ProcessStartInfo(Settings.Default.VedeoPath));
            }
        }

        private void btnGlobalSupport_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Settings.Default.SupportPath))
            {
                Process.Start(new ProcessStartInfo("https://www.product-help.example/support"));
            }
            else
            {
                Process.Start(new ProcessStartInfo(Settings.Default.SupportPath));
            }
        }
        #endregion

        #region Routed Events

        //caller method for cancel action
        public event RoutedEventHandler CancelActionEventHandler
        {
            // Wraps the routed event so handlers can be attached with ordinary += syntax or from
            // XAML.
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        //cancel action event
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Help));

        //caller method for register action
        public event RoutedEventHandler RegisterActionEventHandler
        {
            add { AddHandler(RegisterActionEvent, value); }
            remove { RemoveHandler(RegisterActionEvent, value); }
        }
        //register action event
        public static readonly RoutedEvent RegisterActionEvent = EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Help));
        #endregion
    }
}
