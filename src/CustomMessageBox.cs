using System.Windows;

namespace VisualImageFinder
{
    /// <summary>
    /// The program's message box: hands on to the WPF message box, owned by the given window when there is one.
    /// </summary>
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (owner == null)
            {
                return MessageBox.Show(text, caption, button, icon);
            }
            return MessageBox.Show(owner, text, caption, button, icon);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(null, text, caption, button, icon);
        }
    }
}
