/*
 * Tracks a driver along one route. Each location reading is sent to the service and compared with
 * the geofence point GetRoadTmp2 gives for the current position. When the reading is within 170
 * metres of that point, the point is also recorded, the position moves to it and the driver is
 * warned. PosicionActual starts from the highest position in the route's warnings, and the local
 * RoadTmp2 table holds both the geofence points and the latest reading. Finishing sends a
 * FINALIZADO record and, only if that is saved, clears the local route tables and opens MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RoadSafety.DA.SQLite;
using RoadSafety.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ruta : ContentPage
    {
        public string dniimput;
        public int IdRouteimput;
        /// <summary>
        /// Warnings from the service for this route. Loading them also sets the starting
        /// PosicionActual.
        /// </summary>
        public List<DTORoadGeocercaWarningLocator> ListAdvertencias;
        /// <summary>
        /// Position of the last geofence reached. Every reading is tagged with it, and it is the
        /// key passed to GetRoadTmp2 to find the point ahead.
        /// </summary>
        private decimal PosicionActual;
        /// <summary>
        /// A point 0.15 km away gives 150 m and counts as reached; one 0.2 km away gives 200 m and
        /// does not.
        /// </summary>
        internal const double RadioGeocercaMetros = 170;
        /// <summary>
        /// Nothing in this class changes this flag, so the back button never leaves the page.
        /// </summary>
        bool blnShouldStay = true;

        public Ruta(string UserDni, int IdRoute)
        {
            dniimput = UserDni;
            IdRouteimput = IdRoute;
            InitializeComponent();
            LblIdRuta.Text = "Ruta N° " + IdRoute;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // When GetRoadTmp2 finds nothing for decimal.MinValue, every geofence is copied
                // into RoadTmp2 in Posicion order. Otherwise the existing rows are left as they
                // are.
                if (await App.Database.GetRoadTmp2(decimal.MinValue) == null)
                {
                    foreach (var geocerca in (await App.Database.GetRoadGeocerca()).OrderBy(g => g.Posicion))
                    {
                        await App.Database.RegistroRoadTmp2(new RoadTmp2 { Goecerca = geocerca.Goecerca, Latitud = geocerca.Latitud, Longitud = geocerca.Longitud, Posicion = geocerca.Posicion });
                    }
                }
                // Warnings load before the first reading so that PosicionActual is set when that
                // reading is tagged.
                await CargarAdvertencias();
                await RegistrarUbicacion();
            }
            catch (Exception ex)
            {
                // The spinner is hidden here because RegistrarUbicacion turns it on and can throw
                // before turning it off.
                Activity.IsRunning = false;
                Activity.IsVisible = false;
                await DisplayAlert("Aviso", ex.Message, "Cerrar");
            }
        }

        async void BtnActualizar_Clicked(object sender, EventArgs e)
        {
            try
            {
                await RegistrarUbicacion();
            }
            catch (Exception ex)
            {
                Activity.IsRunning = false;
                Activity.IsVisible = false;
                await DisplayAlert("Aviso", ex.Message, "Cerrar");
            }
        }

        async Task CargarAdvertencias()
        {
            ListAdvertencias = await App.Manager.GetRoadGeocercaWarningLocator(IdRouteimput);
            CollAdvertencias.ItemsSource = ListAdvertencias;
            // A null PosicionGeocerca counts as 0, and an empty list gives 0. With warnings at
            // positions 2, 5 and null, PosicionActual becomes 5.
            PosicionActual = ListAdvertencias.Select(a => a.PosicionGeocerca ?? 0).DefaultIfEmpty(0).Max();
        }

        async Task RegistrarUbicacion()
        {
            // Permission is requested only when it is not already granted. If it is still refused,
            // the method returns without a reading and without a message.
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            if (status != PermissionStatus.Granted)
            {
                return;
            }

            Activity.IsRunning = true;
            Activity.IsVisible = true;
            // The spinner is on from here, so every path that returns must turn it off again.
            var location = await Geolocation.GetLocationAsync();
            if (location == null)
            {
                Activity.IsRunning = false;
                Activity.IsVisible = false;
                await DisplayAlert("Aviso", "No se pudo obtener la ubicación del dispositivo.", "Cerrar");
                return;
            }

            // Every reading is sent as a Geolocator entry tagged with the current position,
            // whether or not a geofence is near.
            await App.Manager.TransactionLocator(Lectura(location, "Geolocator", PosicionActual));
            var proxima = await App.Database.GetRoadTmp2(PosicionActual);
            // CalculateDistance gives kilometres, so the result is multiplied by 1000 before it is
            // compared with the radius. When no point is found, the driver is never treated as
            // being in a geofence.
            bool enGeocerca = proxima != null && Location.CalculateDistance(location, new Location((double)proxima.Latitud, (double)proxima.Longitud), DistanceUnits.Kilometers) * 1000 <= RadioGeocercaMetros;
            if (enGeocerca)
            {
                // Inside the radius, a second entry is sent under the geofence's name and
                // position. PosicionActual then moves to that position, so later lookups start
                // from it.
                await App.Manager.TransactionLocator(Lectura(location, proxima.Goecerca, proxima.Posicion.Value));
                PosicionActual = proxima.Posicion.Value;
            }

            await App.Database.DeleteLocators();
            // DeleteLocators runs first. The new reading is then stored with the position after
            // any advance.
            await App.Database.RegistroRoadTmp2(new RoadTmp2 { Goecerca = "Geolocator", Latitud = (decimal)location.Latitude, Longitud = (decimal)location.Longitude, Posicion = PosicionActual });
            if (enGeocerca)
            {
                // Warnings are reloaded only after a geofence is reached, and this can raise
                // PosicionActual again to the highest warning position.
                await CargarAdvertencias();
            }
            // The label shows the name of the point found for the updated position, or a fixed
            // text when nothing is found.
            LblProximaGeocerca.Text = (await App.Database.GetRoadTmp2(PosicionActual))?.Goecerca ?? "Sin geocercas pendientes";
            Activity.IsRunning = false;
            Activity.IsVisible = false;

            if (enGeocerca)
            {
                // The alert comes after the spinner is off and the label is updated, so the screen
                // is settled when it appears.
                await DisplayAlert("Advertencia", "Se aproxima a la geocerca " + proxima.Goecerca + ". Reduzca la velocidad y conduzca con precaución.", "Cerrar");
            }
        }

        /// <summary>
        /// Builds a PROCESO locator record for this route and driver. The time is read twice: once
        /// as a DateTime and once as dd/MM/yyyy HH:mm text.
        /// </summary>
        DTORoadTransactionLocator Lectura(Location location, string geocerca, decimal posicion)
        {
            return new DTORoadTransactionLocator
            {
                IdRoadViajeControl = IdRouteimput,
                GeocercaLocator = geocerca,
                LatitudLocator = (decimal)location.Latitude,
                LongitudLocator = (decimal)location.Longitude,
                PosicionLocator = posicion,
                FechaIngreso = DateTime.Now,
                UsuarioIngreso = dniimput,
                FechaIngresoConsulta = DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                Estado = "PROCESO"
            };
        }

        async void BtnFinalizarRuta_Clicked(object sender, EventArgs e)
        {
            if (!await DisplayAlert("Confirmar", "¿Desea finalizar la ruta?", "Aceptar", "Cancelar"))
            {
                return;
            }

            int grabado = await App.Manager.TransactionViajes(new DTORoadTransactionViajes
            {
                IdRoadViajeControl = IdRouteimput,
                FechaIngreso = DateTime.Now,
                UsuarioIngreso = dniimput,
                FechaIngresoConsulta = DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                Estado = "FINALIZADO"
            });
            // A result of 0 keeps the driver on this page with the local route data untouched, so
            // finishing can be tried again.
            if (grabado == 0)
            {
                await DisplayAlert("Error", "No se pudo finalizar la ruta en Portal Safety.", "Cerrar");
                return;
            }

            App.Database.RemoveViajeEnProceso();
            await App.Database.RemoveTmp1();
            await App.Database.RemoveTmp2();
            await Navigation.PushModalAsync(new MainPage(dniimput));
        }

        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay)
            {
                return true;
            }

            base.OnBackButtonPressed();
            return false;
        }
    }
}
