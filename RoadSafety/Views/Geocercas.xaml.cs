/*
 * Shows stored geofence records on RoadMap. Each time the page appears, it reloads the records
 * from App.Database, clears the map and plots up to ten of them. Each plot asks for location
 * permission, centers the map, reverse-geocodes the point for a pin address, and adds a pin and a
 * circle. The plots are started without awaiting, so they run interleaved.
 */
using Plugin.Media;
using RoadSafety.DA.SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Geocercas : ContentPage
    {
        /// <summary>
        /// Replaced with a fresh list from the database on every appearance.
        /// </summary>
        public List<RoadGeocerca> RoutesGeo;
        /// <summary>
        /// While true, the back button is consumed and the page cannot be left that way.
        /// </summary>
        bool blnShouldStay = true;

        public Geocercas()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // CargaGeocercas is async void, so OnAppearing returns before the records arrive.
            CargaGeocercas();
        }

        private async void CargaGeocercas()
        {
            int MaxLocationsToLoad = 10;
            RoutesGeo = new List<RoadGeocerca>();

            RoutesGeo = await App.Database.GetRoadGeocerca();
            // Clearing first keeps pins and circles from an earlier appearance from accumulating.
            RoadMap.Pins.Clear();
            RoadMap.MapElements.Clear();

            if (RoutesGeo.Count > 0) 
            {
                // Caps plotting at ten records; with 25 records only indexes 0 to 9 are drawn.
                for (int i = 0; i < RoutesGeo.Count && i < MaxLocationsToLoad; i++)
                {
                    // Not awaited, so each plot's permission check and geocoding overlap with the
                    // others.
                    GeocercaPosMap(Convert.ToDouble(RoutesGeo[i].Latitud), Convert.ToDouble(RoutesGeo[i].Longitud), RoutesGeo[i].Goecerca);
                }
            }
        }

        public async void GeocercaPosMap(double Latitud, double Longitud, string Nombre)
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                // Requests only when not already granted; if still denied, this point is skipped
                // silently.
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted)
                {
                    Geocoder geoCoder = new Geocoder();
                    // Every successful plot re-centers at 0.5 km, so the final view follows
                    // whichever call moves last.
                    RoadMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Latitud, Longitud), Distance.FromKilometers(.5)));


                    Xamarin.Forms.Maps.Position position = new Xamarin.Forms.Maps.Position(Latitud, Longitud);
                    IEnumerable<string> possibleAddresses = await geoCoder.GetAddressesForPositionAsync(position);
                    // Uses the first returned address, or null when there are none.
                    string formatedAddress = possibleAddresses.FirstOrDefault();

                    Pin pn = new Pin()
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = "GOECERCA:" + Nombre,
                        Address = formatedAddress
                    };
                    RoadMap.Pins.Add(pn);

                    Circle circle = new Circle()
                    {
                        Center = new Xamarin.Forms.Maps.Position(Latitud, Longitud),
                        Radius = new Distance(Ruta.RadioGeocercaMetros),
                        StrokeColor = Color.FromHex("#88FF0000"),
                        StrokeWidth = 4,
                        FillColor = Color.FromHex("#88FFC0CB"),
                    };
                    RoadMap.MapElements.Add(circle);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                await DisplayAlert("Aviso", fnsEx.Message, "Cerrar");
            }
            catch (FeatureNotEnabledException fneEx)
            {
                await DisplayAlert("Aviso", fneEx.Message, "Cerrar");
            }
            catch (PermissionException pEx)
            {
                await DisplayAlert("Aviso", pEx.Message, "Cerrar");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Aviso", ex.Message, "Cerrar");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the press was handled, cancelling navigation.
            if (blnShouldStay) return true;
            else
            {
                base.OnBackButtonPressed();
                return false;
            }
        }
    }
}
