/*
 * Page code-behind whose only work is loading its XAML layout when constructed.
 */
namespace SolroNo.Views
{
    public partial class CaseListPage : BasePage
    {
		#region Constructors

		public CaseListPage()
        {
            InitializeComponent();
        }

		#endregion
	}
}
