using System.Diagnostics.CodeAnalysis;
using SolroNo.Helper;
using SolroNo.Models;
using SolroNo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Ausstehend>")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DilemmaQuestionnairePage : BasePage
    {
        /// <summary>
        /// Builds the page from its compiled XAML; the tap command binds through the page's
        /// BindingContext, so item cards act on the page view model.
        /// </summary>
        public DilemmaQuestionnairePage()
        {
            // Must run before the page is used so that the named elements exist.
            InitializeComponent();
        }
    }

}
