/*
 * Home page that, on appearing, hides the driver sections when the identifier is "0". Otherwise it
 * reads the stored session and trips from App.Database and fills labels, lists, a barcode and
 * training-progress percentages from App.Manager. State lives in public fields that
 * VerificaSession overwrites from the session rows. Most loaders are async void and not awaited,
 * so they finish later and in no fixed order. Only the training progress is awaited. The back
 * button is swallowed while blnShouldStay is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RoadSafety.Models;
using System.Threading.Tasks;
using RoadSafety.Services;
using RoadSafety.DA;
using RoadSafety.DA.SQLite;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// While true, OnBackButtonPressed reports the press as handled, so the user cannot leave
        /// the page with the hardware back button.
        /// </summary>
        private bool blnShouldStay = true;
        
        /// <summary>
        /// Starts as the constructor argument and is replaced by the session's Identificacion; the
        /// value "0" makes OnAppearing hide the driver sections, and it feeds the barcode and the
        /// pages opened from here.
        /// </summary>
        public string dniimput;
        public int _IdProveedorPersonal;
        public List<ProveedorPersonal> _RegistradoList;
        public List<RoadViajes> _RegistradoViajeList;
        public List<DTOAmonestacionProveedorPersonal> ListProveedorAmonestaciones;
        public List<DTORoadComunicadosGeneral> ListComunicadosGenerales;
        public List<DTOBitacoraProveedorPersonal> ListProveedorBitacora;
        public List<DTOAgendamiento> ListAgendamientos;

        public Home(string UserDni)
        {
            dniimput = UserDni;
            InitializeComponent();
            // Templates are assigned after InitializeComponent because the named collection views
            // exist only once the XAML is loaded.
            CollAgendamientos.ItemTemplate = CreateViajeItemTemplate();
            CollComunicados.ItemTemplate = CreateComunicadoTemplate();
            Bitacora.ItemTemplate = new DataTemplate(new PlantillaRegistro().LoadDataTemplate);
            CollAmonestaciones.ItemTemplate = CrearPlantillaComentario();
        }

        async Task VerificaSession()
        {
            _RegistradoList = new List<ProveedorPersonal>();
            _RegistradoList = await App.Database.GetSession();

            if (_RegistradoList.Count > 0)
            {

                // Each row overwrites the labels and fields, so with several rows the last one
                // wins; the three loaders below are started without awaiting, one set per row.
                for (int i = 0; i < _RegistradoList.Count; i++)
                {
                    Nombres.Text = _RegistradoList[i].NombreCompleto;
                    Proveedor.Text = _RegistradoList[i].Proveedor;
                    ProximaFechaInduccion.Text = _RegistradoList[i].ProximaFechaInduccion;
                    dniimput = _RegistradoList[i].Identificacion;
                    _IdProveedorPersonal = _RegistradoList[i].IdProveedorPersonal;
                    VerificaBtacora(_RegistradoList[i].Identificacion);
                    VerificaAmonestaciones(_RegistradoList[i].IdProveedorPersonal);
                    CargarAgendamientos(_IdProveedorPersonal);
                    await ActualizarProgresoCapacitaciones(_IdProveedorPersonal);
                }


                // Set only when at least one session row exists, using the identifier left by the
                // last row.
                BarcodeImageView.BarcodeValue = dniimput;
                BarcodeImageView.WidthRequest = 200;
                BarcodeImageView.HeightRequest = 200;
            }
        }

        async Task ActualizarProgresoCapacitaciones(int idProveedorPersonal)
        {
            // Both requests are started before awaiting so they run at the same time.
            var capacitacionesTask = App.Manager.GetCapacitaciones();
            var misCapacitacionesTask = App.Manager.GetMisCapacitaciones(idProveedorPersonal);
            await Task.WhenAll(capacitacionesTask, misCapacitacionesTask);

            var listCapacitaciones = await capacitacionesTask;
            // Available plans are the distinct IdPlan values across all trainings; assigned plans
            // count only distinct non-null IdPlan values of this person.
            int planesDisponibles = listCapacitaciones.Select(capacitacion => capacitacion.IdPlan).Distinct().Count();

            var misCapacitaciones = await misCapacitacionesTask;
            var planesAsignados = misCapacitaciones
                .Where(capacitacion => capacitacion.IdPlan.HasValue)
                .Select(capacitacion => capacitacion.IdPlan.Value)
                .Distinct()
                .ToList();

            // One finish-status request per assigned plan, all run at once; an empty list yields
            // an empty result and zero approvals.
            var resultados = await Task.WhenAll(planesAsignados
                .Select(idPlan => App.Manager.GetTrainingFinish(idPlan, idProveedorPersonal)));

            // A plan counts as approved only when a result came back and its Estado equals
            // "APROBADO" ignoring case.
            int planesAprobados = resultados.Count(resultado => resultado != null && string.Equals(resultado.Estado, "APROBADO", StringComparison.OrdinalIgnoreCase));

            // Example: 2 approved of 3 assigned gives 66.67, shown as 67%; 3 assigned of 8
            // available gives 37.5, shown as 38%.
            LblPlanPersonal.Text = CalcularPorcentaje(planesAprobados, planesAsignados.Count) + "%";
            LblPlanPersonalDetalle.Text = planesAprobados + " de " + planesAsignados.Count + " aprobadas";
            LblPlanAnual.Text = CalcularPorcentaje(planesAsignados.Count, planesDisponibles) + "%";
            LblPlanAnualDetalle.Text = planesAsignados.Count + " de " + planesDisponibles + " seleccionadas";
        }

        private int CalcularPorcentaje(int avance, int total)
        {
            // A zero total would divide by zero, so the label shows 0% instead.
            if (total == 0)
            {
                return 0;
            }

            // AwayFromZero makes halves round up, e.g. 1 of 8 is 12.5 and becomes 13 rather than
            // 12.
            return (int)Math.Round((avance * 100.0) / total, MidpointRounding.AwayFromZero);
        }

        async void VerificRuta()
        {
            try
            {
                _RegistradoViajeList = new List<RoadViajes>();
                _RegistradoViajeList = await App.Database.GetRoadViaje();
            
                // With no stored trips the label keeps whatever text it had.
                if(_RegistradoViajeList.Count > 0)
                {
                    LblRutaproceso.Text = _RegistradoViajeList.Count.ToString();
                }

            }
            catch (Exception ex)
            {
                // Because this method is async void, errors are caught here and shown as an alert.
                await DisplayAlert("Aviso", ex.Message, "Cerrar");
            }
        }

        async void VerificaAmonestaciones(int IdPersonal)
        {
            ListProveedorAmonestaciones = new List<DTOAmonestacionProveedorPersonal>();
            ListProveedorAmonestaciones = await App.Manager.GetConductorAmonestaciones(IdPersonal);

            // The section is only ever shown here; an empty result leaves its visibility as it
            // was.
            if (ListProveedorAmonestaciones.Count > 0)
            {
                AmonestacionConductor.IsVisible = true;
                CollAmonestaciones.ItemsSource = ListProveedorAmonestaciones;
            }
        }

        async void VerificaBtacora(string dni)
        {
            ListProveedorBitacora = new List<DTOBitacoraProveedorPersonal>();
            ListProveedorBitacora = await App.Manager.GetConductorBtacora(dni);

            if (ListProveedorBitacora.Count > 0)
            {
                Bitacora.IsVisible = true;
                Bitacora.ItemsSource = ListProveedorBitacora;
            }
        }

        async void VerificaComunicadosGenerales()
        {
            ListComunicadosGenerales = new List<DTORoadComunicadosGeneral>();
            ListComunicadosGenerales = await App.Manager.GetComunicadosGenerals();

            if (ListComunicadosGenerales.Count > 0)
            {
                CollComunicados.ItemsSource = ListComunicadosGenerales;
            }
        }

        async void CargarAgendamientos(int IdProveedorPersonal)
        {
            ListAgendamientos = new List<DTOAgendamiento>();
            // The call returns a single item, which is wrapped in a list, so Take(5) yields at
            // most that one entry.
            var dtoResponse = await App.Manager.GetConductorAgendamiento(IdProveedorPersonal);

            if (dtoResponse != null)
            {
                ListAgendamientos.Add(dtoResponse);
                CollAgendamientos.ItemsSource = ListAgendamientos
                    .Take(5) 
                    .ToList();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The "0" identifier hides the driver sections, and no session, trip or training data
            // is loaded.
            if (dniimput == "0")
            {
                DatosConductor.IsVisible = false;
                BtnNuevaRutaHome.IsVisible = false;
                RutasConductor.IsVisible = false;
                AmonestacionConductor.IsVisible = false;
            }
            else
            {
                BtnNuevaRutaHome.IsVisible = true;
                RutasConductor.IsVisible = true;
                // Not awaited, so the trip count loads alongside the session data.
                VerificRuta();
                await VerificaSession();
            }

            // General announcements load in both branches.
            VerificaComunicadosGenerales();
            // Uses the device's current date in its culture's short format.
            LblFecha.Text = "Fecha de Operaciones: " + DateTime.Now.ToShortDateString();
        }

        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay)
            {
                // Returning true tells Xamarin.Forms the press was handled, so the page stays.
                return true;
            }

            base.OnBackButtonPressed();

            return false;
        }

        async void BtnNuevaRutaHome_Clicked(object sender, EventArgs e)
        {
            _RegistradoViajeList = new List<RoadViajes>();
            _RegistradoViajeList = await App.Database.GetRoadViaje();

            // Each stored trip pushes its own Disclosure modal with its IdRoadViajeControl, so
            // several trips stack several modals; with none, a new route page opens.
            if(_RegistradoViajeList.Count > 0)
            {
                int validaRutaAbierta = 0;
                for (int i = 0; i < _RegistradoViajeList.Count; i++)
                {
                    validaRutaAbierta = _RegistradoViajeList[i].IdRoadViajeControl;
                    await Navigation.PushModalAsync(new Disclosure(dniimput, validaRutaAbierta));
                }
            }
            else
            {
                await Navigation.PushModalAsync(new RutaNew(dniimput));
            }
            
        }

        async void BtnIniciarPsico_Clicked(object sender, EventArgs e)
        {
            // Passes the current identifier, which may be the one taken from the session.
            await Navigation.PushModalAsync(new PsicoEvidence(dniimput));
        }
    }
}
