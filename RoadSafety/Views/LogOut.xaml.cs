using System;
using RoadSafety;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RoadSafety.Views;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogOut : ContentPage
    {
        /// <summary>
        /// Starts true, so OnBackButtonPressed reports every back press as handled and the page
        /// stays put while this flag holds.
        /// </summary>
        private bool blnShouldStay = true;

        public LogOut()
        {
            InitializeComponent();
        }

        void BtnLogout_Clicked(object sender, EventArgs e)
        {
            Exit();
        }

        private async void Exit()
        {
            try
            {
                if (await DisplayAlert("Confirmar", "¿Desea salir de la app?", "Aceptar", "Cancelar"))
                {
                    // Login is pushed modally only when RemoveSession returns a positive value;
                    // zero or less leaves the user here with no message.
                    if (App.Database.RemoveSession() > 0)
                    {
                        await Navigation.PushModalAsync(new Login());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the database call or navigation is shown in an alert instead
                // of escaping the async void method.
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay == true)
            {
                return blnShouldStay;
            }
            else
            {
                // Returning false after the base call lets the default back navigation go ahead.
                base.OnBackButtonPressed();
                return false;
            }
        }
    }
}
