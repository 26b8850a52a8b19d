/*
 * Shows the privacy policy screen: one button opens the full policy in the system-preferred
 * browser, the other opens the login page modally, and the back button is blocked while the stay
 * flag is set.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoliticaPrivacidadApp : ContentPage
    {
        public PoliticaPrivacidadApp()
        {
            InitializeComponent();
        }

        async void BtnVermas_Clicked(System.Object sender, System.EventArgs e)
        {
            await Browser.OpenAsync("https://privacy.example/politicadeprivacidad.html", BrowserLaunchMode.SystemPreferred);
        }

        async void BtnDeAcuerdo_Clicked(System.Object sender, System.EventArgs e)
        {
            // The login page is pushed modally on top, so this page stays beneath it in the modal
            // stack.
            await Navigation.PushModalAsync(new Login());
        }

        /// <summary>
        /// Starts true, so back presses are swallowed until something clears it.
        /// </summary>
        bool blnShouldStay = true;

        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay)
            {
                // Returning true marks the press as handled, so Xamarin.Forms does not pop this
                // page.
                return true;  // Never close!
            }
            else
            {
                // We want the process to close
                base.OnBackButtonPressed();
                // Returning false leaves the platform's default back handling in effect.
                return false;
            }
        }
    }
}
