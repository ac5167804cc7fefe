using System.Windows;
using System.Windows.Controls;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// Shows one control at a time in the main window's overlay; call it on the UI thread.
    /// </summary>
    public class PopUpManager
    {
        private readonly ModalContentPresenter modalPresenter;
        private readonly Panel pnlModelContent;

        public PopUpManager(ModalContentPresenter modalPresenter, Panel pnlModelContent)
        {
            this.modalPresenter = modalPresenter;
            this.pnlModelContent = pnlModelContent;
        }

        public void ShowPopUpWithContent(UIElement content)
        {
            pnlModelContent.Children.Clear();
            pnlModelContent.Children.Add(content);
            modalPresenter.ShowModalContent();
        }

        public void HidePopUp()
        {
            modalPresenter.HideModalContent();
            pnlModelContent.Children.Clear();
        }
    }
}
