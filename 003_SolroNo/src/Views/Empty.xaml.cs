using Garlarel.Forms;

namespace SolroNo.Views
{
    public partial class Empty : AnimatedContentPage
    {
        /// <summary>
        /// Page with no content of its own; the layout comes from the XAML loaded below.
        /// </summary>
        public Empty()
        {
            InitializeComponent();
        }
    }
}
