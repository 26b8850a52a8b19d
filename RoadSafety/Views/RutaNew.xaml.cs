/*
 * Handles the start of a driver's route. When the page appears it fills the driver fields from the
 * first stored session entry, sets the date and time pickers to the current UTC moment and resets
 * every yes/no toggle pair to "No". Finishing the questionnaire validates the "Si" answers and the
 * plate, then posts a route record to the server. The server's returned id is saved locally and
 * passed to the Disclosure page. Any exception in either flow is shown to the user through
 * Guardar.
 */
using RoadSafety.DA.SQLite;
using RoadSafety.Models;
using RoadSafety.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RutaNew : ContentPage
    {
        /// <summary>
        /// User id received from the caller; it is passed on to MainPage and Disclosure and saved
        /// as UsuarioIngreso.
        /// </summary>
        public string dniimput;

        public RutaNew(string UserDni)
        {
            dniimput = UserDni;
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                var sesion = await App.Database.GetSession();
                // Only the first session entry is read; an exception here, such as from an empty
                // result, ends up in the alert from Guardar.
                CedulaConductor.Text = sesion[0].Identificacion;
                NombreConductor.Text = sesion[0].NombreCompleto;

                DtFechaRegistro.Date = DateTime.UtcNow;
                DtHoraRegistro.Time = DateTime.UtcNow.TimeOfDay;
                Placa.Text = "";
                MedicamentoSi.IsToggled = false;
                EnfermedadSi.IsToggled = false;
                IncapacidadSi.IsToggled = false;
                TrastornoSuenoSi.IsToggled = false;
                AyunoSi.IsToggled = false;
                PalpitacionesSi.IsToggled = false;
                IrritabilidadSi.IsToggled = false;
                MedicamentoNo.IsToggled = true;
                EnfermedadNo.IsToggled = true;
                IncapacidadNo.IsToggled = true;
                TrastornoSuenoNo.IsToggled = true;
                AyunoNo.IsToggled = true;
                PalpitacionesNo.IsToggled = true;
                IrritabilidadNo.IsToggled = true;
            }
            catch (Exception e)
            {
                Guardar(e);
            }
        }

        //Home
        private void BtnHome_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage(dniimput);
        }

        private async void BtnFinalizarCuestionario_Clicked(object sender, EventArgs e)
        {
            try
            {
                ValidadregistroRutaIni val = new ValidadregistroRutaIni();
                var respuesta = val.Validar(MedicamentoSi.IsToggled, EnfermedadSi.IsToggled, IncapacidadSi.IsToggled, TrastornoSuenoSi.IsToggled,
                    AyunoSi.IsToggled, PalpitacionesSi.IsToggled, IrritabilidadSi.IsToggled);
                // The validator decides from the seven "Si" toggles; when it rejects them, its own
                // message is shown and nothing is sent.
                if (!respuesta.esValidado)
                {
                    await DisplayAlert("Aviso", respuesta.mensaje, "Cerrar");
                    return;
                }

                //Valida que se ingrese la placa, de lo contrario no permite registrar la ruta
                if (string.IsNullOrWhiteSpace(Placa.Text))
                {
                    await DisplayAlert("Placa Vehiculo", "La placa del vehiculo no es válida o no esta asignado a ninguna ruta. Por favor valide y vuelva a intentar.", "ACEPTAR");
                    return;
                }
                //fecha y hora de registro
                this.DtFechaRegistro.Date = DateTime.UtcNow;
                this.DtHoraRegistro.Time = DateTime.UtcNow.TimeOfDay;
                // Joins the picker's date part with its time of day, so a 14:35 time gives Hour 14
                // and Minute 35 on that day, all in UTC.
                DateTime fechaRegistro = this.DtFechaRegistro.Date.Date + this.DtHoraRegistro.Time;
                DTORoadViajeControl ini = new DTORoadViajeControl()
                {
                    IdentificacionConductor = CedulaConductor.Text,
                    Conductor = NombreConductor.Text,
                    RutaDestino = Placa.Text,
                    AnioIngreso = fechaRegistro.Year,
                    MesIngreso = fechaRegistro.Month,
                    DiaIngreso = fechaRegistro.Day,
                    HoraIngreso = fechaRegistro.Hour,
                    MinIngreso = fechaRegistro.Minute,
                    FechaIngreso = fechaRegistro,
                    UsuarioIngreso = dniimput,
                    Estado = "PROCESO"
                };
                // A returned id of 0 means the server registration failed, so no local record is
                // written and no navigation happens.
                int IdRoute = await App.Manager.PostSequence(ini);
                if (IdRoute == 0)
                {
                    await DisplayAlert("Error", "No se pudo registrar la ruta en Portal Safety.", "Cerrar");
                    return;
                }
                // The local record is written only after the server id exists, with the same
                // "PROCESO" state that was sent.
                await App.Database.RegistroRoadViaje(new RoadViajes { IdRoadViajeControl = IdRoute, Estado = "PROCESO" });

                // The modal push is queued on the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushModalAsync(new Disclosure(dniimput, IdRoute));
                });
            }
            catch (Exception ex)
            {
                Guardar(ex);
            }
        }

        /// <summary>
        /// Async void, so callers continue without waiting for the alert to close.
        /// </summary>
        private async void Guardar(Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "Cerrar");
        }

        private void MedicamentoSi_Toggled(object sender, ToggledEventArgs e)
        {
            // Keeps the pair exclusive: turning "Si" on clears "No", and that change fires
            // MedicamentoNo_Toggled, where both checks then do nothing.
            if (MedicamentoSi.IsToggled)
            {
                MedicamentoNo.IsToggled = false;
            }
            // If the user clears "Si" while "No" is off, "No" is switched back on, so one answer
            // always stays selected.
            if ((!MedicamentoSi.IsToggled) && (!MedicamentoNo.IsToggled))
            {
                MedicamentoNo.IsToggled = true;
            }
        }

        private void MedicamentoNo_Toggled(object sender, ToggledEventArgs e)
        {
            if (MedicamentoNo.IsToggled)
            {
                MedicamentoSi.IsToggled = false;
            }
            // Mirror of the "Si" handler: clearing "No" while "Si" is off switches "Si" on.
            if ((!MedicamentoSi.IsToggled) && (!MedicamentoNo.IsToggled))
            {
                MedicamentoSi.IsToggled = true;
            }
        }
    }
}
