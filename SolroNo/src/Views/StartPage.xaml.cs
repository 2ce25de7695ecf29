/*
 * Page code-behind whose constructor only loads its XAML-defined layout.
 */
namespace SolroNo.Views
{
    public partial class StartPage : BasePage
    {
        public StartPage()
        {
            InitializeComponent();
        }
    }
}
