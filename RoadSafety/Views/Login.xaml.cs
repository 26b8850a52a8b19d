/*
 * Login screen offering three ways in, each button pushing a different page modally over this one,
 * while the hardware back button is swallowed as long as blnShouldStay is set.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
        }

        async void BtnLoginIdent_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Views.LogDNI());
        }

        bool blnShouldStay = true;

        /// <summary>
        /// Returning true marks the press as handled, so back navigation cannot leave the page; the
        /// base call and false return run only once the flag is cleared.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay) { return true; }
            base.OnBackButtonPressed();
            return false;
        }

        async void BtnLoginQR_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Views.ScanPage());
            
        }

        async void BtnLoginAdmin_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Views.LoginAdmin());
        }

    }
}
