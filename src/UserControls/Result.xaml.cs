namespace VisualImageFinder.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Result.xaml
    /// </summary>
    public partial class Result : UserControl
    {
        /// <summary>
        /// CancelAction Event Raised When the result view is closed.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Result));

        /// <summary>
        /// Initializes a new instance of the <see cref="Result" /> class.
        /// </summary>
        /// <param name="duplicates">
        /// The duplicates Files Found
        /// </param>
        /// <param name="groups">
        /// The groups Found
        /// </param>
        /// <param name="wastedspace">
        /// The wastedspace using on Duplicate Files.
        /// </param>
        public Result(string duplicates, string groups, string wastedspace)
        {
            this.InitializeComponent();
            this.countOfFiles.Text = duplicates;
            this.countSize.Text = wastedspace;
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
        /// OK Button Click
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">Routed Event Arguments</param>
        private void btnCloseAbout_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CancelActionEvent);
            this.RaiseEvent(newEventArgs);
        }
    }
}
