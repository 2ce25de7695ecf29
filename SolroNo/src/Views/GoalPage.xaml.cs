/*
 * Code-behind for a page whose constructor builds the layout declared in its XAML markup.
 */
namespace SolroNo.Views
{
	public partial class GoalPage : global::SolroNo.Views.BasePage
	{
		
		public GoalPage()
		{
			InitializeComponent ();
		}
	}
}
