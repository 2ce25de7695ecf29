/*
 * Builds a list cell from compiled XAML, then shrinks both labels' fonts on narrow screens.
 */
using SolroNo.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardViewCell : CustomViewCell
    {
        public CardViewCell()
        {
            // Must run first, since goalNumberLabel and goalTitleLabel are set by the XAML load.
            InitializeComponent();

            DisplayInfo displayInfo = DeviceDisplay.MainDisplayInfo;
            var width = displayInfo.Width;
            var density = displayInfo.Density;
            // Converts the pixel width to device-independent units; for example, 720 pixels at
            // density 2.0 gives 360, above the cutoff.
            var screenWidth = width / density;

            // Only widths of 320 units or less get the small named size; otherwise the XAML font
            // sizes stay.
            if (screenWidth <= 320)
            {
                goalNumberLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                goalTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            }
        }
    }
}
