/*
 * After loading the XAML, gives the filterContainer grid three equal-width columns and six
 * fixed-height rows.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterCasePopup
    {
        public FilterCasePopup()
        {
            // Must run first, because filterContainer is only set once the XAML has loaded.
            InitializeComponent();

            // set number of columns
            for (int i = 0; i < 3; i++)
            {
                // Star widths split the grid's width evenly, so each column gets a third.
                filterContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            }

            // set number of rows
            for (int i = 0; i < 6; i++)
            {
                filterContainer.RowDefinitions.Add(new RowDefinition() { Height = 90 });
            }
        }
    }
}
