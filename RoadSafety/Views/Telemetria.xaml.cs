/*
 * Looks up a vehicle plate's telemetry through the service manager and shows the plate, the
 * monthly speeding count and the provider.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Telemetria : ContentPage
    {
        public Telemetria()
        {
            InitializeComponent();
        }

        async void BuscarPlaca_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(PlacaTelemetria.Text))
            {
                await DisplayAlert("Aviso", "Ingrese la placa a consultar.", "Cerrar");
                return;
            }

            // The plate is trimmed and upper-cased before the lookup, so " abc123 " is sent as
            // "ABC123". A null result shows a notice and leaves the previous values on screen.
            var telemetria = await App.Manager.GetTelemetria(PlacaTelemetria.Text.Trim().ToUpper());
            if (telemetria == null)
            {
                await DisplayAlert("Aviso", "No se encontró telemetría para la placa " + PlacaTelemetria.Text.Trim().ToUpper() + ".", "Cerrar");
                return;
            }

            ResultPlaca.Text = telemetria.Placa;
            AculMesExcesoVelocidad.Text = telemetria.AculMesExcesoVelocidad.ToString();
            Proveedor.Text = telemetria.Proveedor;
        }
    }
}
