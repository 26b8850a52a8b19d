using RoadSafety.Data.DTO;
using RoadSafety.Models;
using RoadSafety.Servicio;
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
        public RutaNew()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            try
            {
                RutaServicio rs = new RutaServicio();
                //marca en false las rutas abiertas
                rs.ActualizarEstadoDePreguntaActiva(false);

                ServicioPregunta sp = new ServicioPregunta();
                //marca en false las preguntas activas de incio
                sp.InactivarPreguntas(true);

                CedulaInspector.Text = Settings.CedulaInspector;
                NombreInspector.Text = Settings.NombreInspector;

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
            Application.Current.MainPage = new MainPageMaster();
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
                    return;
                }

                MdbVehiculo vv = App.Database.GetItems<MdbVehiculo>().FirstOrDefault(fd => fd.Placa == Placa.Text);
                //Valida que exista la placa en la bd, de lo contrario no permite registrar la ruta
                if (vv == null)
                {
                    await DisplayAlert("Placa Vehiculo", "La placa del vehiculo no es válida o no esta asignado a ninguna ruta. Por favor valide y vuelva a intentar.", "ACEPTAR");
                    NotificarInsPlaca();
                    return;
                }
                //fecha y hora de registro
                this.DtFechaRegistro.Date = DateTime.UtcNow;
                this.DtHoraRegistro.Time = DateTime.UtcNow.TimeOfDay;
                //Estos datos se guardan en la tabla mbdPqrs
                MdbPregunta model = new MdbPregunta()
                {
                    Placa = Placa.Text,
                    CedInsp = CedulaInspector.Text,
                    NomInsp = NombreInspector.Text,
                    TomaMed = this.PQSLibras20.IsToggled,
                    Enferm = this.PQSLibras100.IsToggled,
                    Trasgres = this.PQSLibras150.IsToggled,
                    Trastorno = this.PQSLibras1502.IsToggled,
                    TiempoComida = this.PQSLibras1503.IsToggled,
                    Palpit = this.PQSLibras1504.IsToggled,
                    Irritado = this.PQSLibras1505.IsToggled,
                    Inicial = true,
                    Activo = true,
                    FechaRegistro = DateTime.UtcNow
                };

                //guarda los datos de la pregunta en la BD
                App.Database.AddItem(model);

                RutaServicio ss = new RutaServicio();
                var inspec = App.Database.GetItems<MdbInspVehiculo>().FirstOrDefault(fd => fd.Placa == Placa.Text && fd.Activo );
                MdbRuta ini = new MdbRuta()
                {
                    Placa = Placa.Text,
                    Usuario = Settings.DocumentoInspector,                    
                    FechaInicio = Convert.ToDateTime(Settings.FechaInicioRuta),
                    HoraInicio = Convert.ToDateTime(Settings.HoraInicioRuta).TimeOfDay,
                    Activo = true,
                    InspectorVehiculoId = inspec.Id,
                };
                ss.AgregarItem(ini);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                    await PageUtils.PushAsync(new RutaDetalle());
                });
            }
            catch (Exception ex)
            {
                Guardar(ex);
            }
        }

        private async void NotificarInsPlaca()
        {
            try
            {
                INotification notification;
                notification = DependencyService.Get<INotification>();
                notification.CreateNotification("Placa Vehiculo", "La placa del vehiculo no es válida o no esta asignado a ninguna ruta. Por favor valide y vuelva a intentar.");
                await Task.Delay(6000);
                notification.DismissNotification();

                MdbAlerta model = new MdbAlerta()
                {
                    Placa = Placa.Text,
                    FechaRegistro = DateTime.UtcNow,
                    Fecha = Convert.ToDateTime(Settings.FechaInicioRuta),
                    Hora = Convert.ToDateTime(Settings.HoraInicioRuta).TimeOfDay,
                    Objeto = "NOTIF_INSEXISTE",
                    Descripcion = "La placa del vehiculo no es válida o no esta asignado a ninguna ruta. Por favor valide y vuelva a intentar.",
                    Cedula = Settings.DocumentoInspector,
                    Nombre = Settings.NombreInspector,
                    Tipo = 13,
                    Activo = true

                };

                App.Database.AddItem(model);
            }
            catch (Exception ex)
            {
                Guardar(ex);
            }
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
