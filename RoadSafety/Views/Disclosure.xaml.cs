/*
 * Holds a user DNI and route id, fills in a missing route id from locally stored trips when the
 * page is shown, and opens the Ruta page modally with both values when Continue is tapped.
 */
using RoadSafety.DA.SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Disclosure : ContentPage
    {
        public string dniimput;
        public int IdRouteimput;
        public List<RoadViajes> _RegistradoViajeList;

        bool blnShouldStay = true;

        public Disclosure(string UserDni, int IdRoute)
        {
            dniimput = UserDni;
            IdRouteimput = IdRoute;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            VerificRuta();
        }
        /// <summary>
        /// Runs only when no route id was passed. The loop overwrites the id on each pass, so it
        /// ends as the last trip's IdRoadViajeControl: trips with 4, 7 and 9 give 9. An empty list
        /// leaves 0.
        /// </summary>
        async void VerificRuta() {
            try
            {
                if (IdRouteimput == 0)
                {
                    _RegistradoViajeList = new List<RoadViajes>();

                    _RegistradoViajeList = await App.Database.GetRoadViaje();
                    if (_RegistradoViajeList.Count > 0)
                    {
                        IdRouteimput = 0;

                        for (int i = 0; i < _RegistradoViajeList.Count; i++)
                        {
                            IdRouteimput = _RegistradoViajeList[i].IdRoadViajeControl;
                        }
                    }
                }
            }
            catch (Exception ex) {
                await DisplayAlert("Aviso", ex.Message, "Cerrar");
            }
        }

        async void BtnContinuar_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Disabled first so repeated taps during the modal push do not open several Ruta
                // pages; it is re-enabled only if the push throws.
                BtnContinuar.IsEnabled = false;

                await Navigation.PushModalAsync(new Ruta(dniimput, IdRouteimput));
            }
            catch (Exception ex)
            {
                BtnContinuar.IsEnabled = true;

                await DisplayAlert("Error Road Safety", ex.Message, "Cerrar");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so while blnShouldStay is true the
            // page cannot be left that way.
            if (blnShouldStay)
            {
                return true;
            }
            else
            {
                base.OnBackButtonPressed();
                return false;
            }
        }
    }
}
