/*
 * Code-behind for a page whose XAML is compiled at build time; its constructor just builds that
 * markup.
 */
using System.Runtime.CompilerServices;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizPage : BasePage
    {
        public QuizPage()
        {
            // Creates the controls declared in the page's XAML, so named elements stay null before
            // this call.
            InitializeComponent();
        }
    }
}
