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
                CedulaInspector.Text = sesion[0].Identificacion;
                NombreInspector.Text = sesion[0].NombreCompleto;

                DtFechaRegistro.Date = DateTime.UtcNow;
                DtHoraRegistro.Time = DateTime.UtcNow.TimeOfDay;
                Placa.Text = "";
                PQSLibras20.IsToggled = false;
                PQSLibras100.IsToggled = false;
                PQSLibras150.IsToggled = false;
                PQSLibras1502.IsToggled = false;
                PQSLibras1503.IsToggled = false;
                PQSLibras1504.IsToggled = false;
                PQSLibras1505.IsToggled = false;
                PQSLibras20n.IsToggled = true;
                PQSLibras100n.IsToggled = true;
                PQSLibras150n.IsToggled = true;
                PQSLibras1502n.IsToggled = true;
                PQSLibras1503n.IsToggled = true;
                PQSLibras1504n.IsToggled = true;
                PQSLibras1505n.IsToggled = true;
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
                var respuesta = val.Validar(PQSLibras20.IsToggled, PQSLibras100.IsToggled, PQSLibras150.IsToggled, PQSLibras1502.IsToggled,
                    PQSLibras1503.IsToggled, PQSLibras1504.IsToggled, PQSLibras1505.IsToggled);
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
                DateTime fechaRegistro = this.DtFechaRegistro.Date.Date + this.DtHoraRegistro.Time;
                DTORoadViajeControl ini = new DTORoadViajeControl()
                {
                    IdentificacionConductor = CedulaInspector.Text,
                    Conductor = NombreInspector.Text,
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
                int IdRoute = await App.Manager.PostSequence(ini);
                if (IdRoute == 0)
                {
                    await DisplayAlert("Error", "No se pudo registrar la ruta en Portal Safety.", "Cerrar");
                    return;
                }
                await App.Database.RegistroRoadViaje(new RoadViajes { IdRoadViajeControl = IdRoute, Estado = "PROCESO" });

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

        private async void Guardar(Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "Cerrar");
        }

        private void PQSLibras20_Toggled(object sender, ToggledEventArgs e)
        {
            if (PQSLibras20.IsToggled)
            {
                PQSLibras20n.IsToggled = false;
            }
            if ((!PQSLibras20.IsToggled) && (!PQSLibras20n.IsToggled))
            {
                PQSLibras20n.IsToggled = true;
            }
        }

        private void PQSLibras20n_Toggled(object sender, ToggledEventArgs e)
        {
            if (PQSLibras20n.IsToggled)
            {
                PQSLibras20.IsToggled = false;
            }
            if ((!PQSLibras20.IsToggled) && (!PQSLibras20n.IsToggled))
            {
                PQSLibras20.IsToggled = true;
            }
        }
    }
}
