namespace VisualImageFinder.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TrialLimitation.xaml
    /// </summary>
    public partial class TrialLimitation : UserControl
    {
        /// <summary>
        /// CancelAction Event - Raised when the view is closed.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TrialLimitation));

        /// <summary>
        /// RegisterAction Event - Raised when the register view is requested.
        /// </summary>
        public static readonly RoutedEvent RegisterActionEvent = EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TrialLimitation));

        /// <summary>
        /// Initializes a new instance of the <see cref="TrialLimitation" /> class.
        /// </summary>
        public TrialLimitation()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This Link Clicked to Register Purchase Page
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpublicmethods", MessageId = "1", Justification = "Reviewed. Suppression is OK here.")]
        private void btnOpenRegsterPage_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(VisualImageFinder.AppSettings.Settings.Default.PurchasePath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.store.example/register"));
            }
            else
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(VisualImageFinder.AppSettings.Settings.Default.PurchasePath));
            }
        }

        /// <summary>
        /// This Link Clicked to Register form
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void btnOpenRegView_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RegisterActionEvent);
            this.RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// This on ok click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "Reviewed. Suppression is OK here.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpublicmethods", MessageId = "1", Justification = "Reviewed. Suppression is OK here.")]
        private void btnKeepTrail_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When Cancel event is occurred
        /// </summary>
        public event RoutedEventHandler CancelActionEventHandler
        {
            add { this.AddHandler(CancelActionEvent, value); }
            remove { this.RemoveHandler(CancelActionEvent, value); }
        }

        /// <summary>
        /// When register event is occurred
        /// </summary>
        public event RoutedEventHandler RegisterActionEventHandler
        {
            add { this.AddHandler(RegisterActionEvent, value); }
            remove { this.RemoveHandler(RegisterActionEvent, value); }
        }

        /// <summary>
        /// Close Button Click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void TrialClose_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CancelActionEvent);
            this.RaiseEvent(newEventArgs);
        }
    }
}
