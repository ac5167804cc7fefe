using System.Windows.Controls;

namespace VisualImageFinder.UserControls
{
    /// <summary>
    /// Interaction logic for Loading.xaml: the "please wait" shown while a selection runs.
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
