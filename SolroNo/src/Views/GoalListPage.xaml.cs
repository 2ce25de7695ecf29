/*
 * Sets up a goal page whose grid gets three equal star-width columns and six rows of 90 units
 * each, built in code.
 */
using Xamarin.Forms;

namespace SolroNo.Views
{
    public partial class GoalListPage : BasePage
    {
        public GoalListPage()
        {
            // Must run before the loops, since it loads the XAML that defines goalsGrid.
            InitializeComponent();

            // adding columns and rows for the fixed size goals
            for(int x = 0; x < 3; x++)
                goalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

             for(int x = 0; x < 6; x++)
                goalsGrid.RowDefinitions.Add(new RowDefinition { Height = 90 } );
        }

    }
}
