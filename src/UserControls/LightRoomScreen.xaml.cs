/*
 * Turns a click on the close button into a bubbling CancelAction routed event raised from this
 * control, so any containing element can handle it.
 */
using System.Windows;
using System.Windows.Controls;



namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// Interaction logic for LightRoomScreen.xaml
    /// </summary>
    public partial class LightRoomScreen : UserControl
    {
        /// <summary>
        /// Bubble routing carries the event from this control up through its ancestors, so a
        /// container can handle it without referencing this instance.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent = EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LightRoomScreen));
        public event RoutedEventHandler CancelActionEventHandler
        {
            add { AddHandler(CancelActionEvent, value); }
            remove { RemoveHandler(CancelActionEvent, value); }
        }
        
        public LightRoomScreen()
        {
             InitializeComponent();
        }

        private void btnCloseAbout_Click(object sender, RoutedEventArgs e)
        {
            // RaiseEvent uses the RoutedEvent set in these args to choose which handlers run.
            RoutedEventArgs cancelRouteEventArgs = new RoutedEventArgs(CancelActionEvent);            
            RaiseEvent(cancelRouteEventArgs);
        }

    }
}
