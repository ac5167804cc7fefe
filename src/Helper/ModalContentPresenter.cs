using System.Windows;
using System.Windows.Controls;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// The overlay over the main window: paints its Background over everything below and holds the popup's panel.
    /// </summary>
    public class ModalContentPresenter : ContentControl
    {
        private static readonly ControlTemplate OverlayTemplate = CreateTemplate();

        public ModalContentPresenter()
        {
            // A local value: the theme's ContentControl template would not paint the Background.
            Template = OverlayTemplate;
        }

        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            ControlTemplate template = new ControlTemplate(typeof(ModalContentPresenter));
            template.VisualTree = border;
            template.Seal();
            return template;
        }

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
