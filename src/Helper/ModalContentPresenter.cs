using System.Windows;
using System.Windows.Controls;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// The overlay over the main window that holds the popup's panel; MainWindow.xaml paints its dimmed background.
    /// </summary>
    public class ModalContentPresenter : ContentControl
    {
        public void ShowModalContent()
        {
            Visibility = Visibility.Visible;
        }

        public void HideModalContent()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
