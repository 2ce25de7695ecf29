/*
 * Code-behind for a compiled XAML login page that moves focus from the email input to the password
 * input.
 */
using System;
using Garlarel.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage :BasePage
    {
        public LoginPage()
        {
            // Builds the XAML-declared controls, including password, which the handler below
            // relies on.
            InitializeComponent();
        }


        void Email_Completed(object sender, System.EventArgs e)
        {
            password.Focus();
        }
    }
}
