/*
 * Shows the signed-in person's assigned trainings next to the catalogue of trainings they have not
 * yet assigned, and reports progress percentages for both. On appearing, the page loads the
 * catalogue, then reads the session from the local database, then loads that person's assigned
 * trainings. Each load re-applies the catalogue filter, so the catalogue list is kept against the
 * current AllItems. The person id and dni are kept in on-page labels set by VerificaSession, and
 * the selection handlers read them back from there. Assigning a training reloads the assigned
 * list, which refreshes the filter and the progress figures.
 */
using Newtonsoft.Json;
using RoadSafety.DA.SQLite;
using RoadSafety.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Capacitaciones : ContentPage
    {
        /// <summary>
        /// While this is true, the hardware back button is consumed and the page stays open.
        /// </summary>
        private bool blnShouldStay = true;
        /// <summary>
        /// Assigned trainings for the session person, read by both the catalogue filter and the
        /// progress calculation.
        /// </summary>
        public List<DTOMisCapacitaciones> AllItems = new List<DTOMisCapacitaciones>();
        /// <summary>
        /// Full training catalogue; it is shown only after plans already in AllItems are removed.
        /// </summary>
        public List<DTOCapacitaciones> AllItemsCatalogo = new List<DTOCapacitaciones>();
        public List<ProveedorPersonal> _RegistradoList;

        public Capacitaciones()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();            

            // The catalogue must load first, because ActualizarProgreso, reached through
            // VerificaSession, counts the available plans from AllItemsCatalogo.
            await CargarCapacitaciones();

            await VerificaSession();
        }

        private async Task VerificaSession()
        {            
            _RegistradoList = new List<ProveedorPersonal>();

            // If no session row is stored, the labels stay unset and no assigned trainings are
            // loaded.
            _RegistradoList = await App.Database.GetSession();

            if (_RegistradoList.Count > 0)
            {
                // Each row overwrites the labels and reloads the lists, so with several rows the
                // last one decides what is shown.
                for (int i = 0; i < _RegistradoList.Count; i++)
                {
                    this.IdProveedorPersonal.Text = _RegistradoList[i].IdProveedorPersonal.ToString(); 
                    this.dni.Text = _RegistradoList[i].Identificacion;

                    await CargarMisCapacitaciones(_RegistradoList[i].IdProveedorPersonal);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {     
            // Returning true tells Xamarin.Forms the press was handled, so no navigation happens.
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

        public async Task CargarMisCapacitaciones(int IdproveedorPersonal)
        {
            AllItems = new List<DTOMisCapacitaciones>();
            AllItems = await App.Manager.GetMisCapacitaciones(IdproveedorPersonal);

            // When the result is empty, ItemsSource is left as it was.
            if (AllItems.Count > 0)
            {
                this.MisCapacitaciones.ItemsSource = AllItems;
            }
            AplicarFiltroCatalogo();
            await ActualizarProgreso(IdproveedorPersonal);
        }

        public async Task CargarCapacitaciones()
        {
            AllItemsCatalogo = new List<DTOCapacitaciones>();
            AllItemsCatalogo = await App.Manager.GetCapacitaciones();
            AplicarFiltroCatalogo();
        }

        private async Task ActualizarProgreso(int idProveedorPersonal)
        {
            // Assigned items without a plan id are skipped, and duplicate plan ids are counted
            // once.
            List<int> planesAsignados = AllItems?
                .Where(capacitacion => capacitacion.IdPlan.HasValue)
                .Select(capacitacion => capacitacion.IdPlan.Value)
                .Distinct()
                .ToList() ?? new List<int>();

            // Counts distinct plan ids across the whole catalogue, including plans already
            // assigned.
            int planesDisponibles = AllItemsCatalogo?.Select(capacitacion => capacitacion.IdPlan).Distinct().Count() ?? 0;

            // Sends one request per assigned plan concurrently; WhenAll returns the results in the
            // same order as the plan ids.
            DTOTrainingFinish[] resultadosPersonales = await Task.WhenAll(
                planesAsignados.Select(idPlan => App.Manager.GetTrainingFinish(idPlan, idProveedorPersonal)));

            // A null result counts as not approved; the state text is compared ignoring case.
            int planesAprobados = resultadosPersonales.Count(resultado =>
                resultado != null && string.Equals(resultado.Estado, "APROBADO", StringComparison.OrdinalIgnoreCase));

            // For example, 3 approved out of 4 assigned gives 75, and 4 assigned out of 12
            // available gives 33.
            int progresoPersonal = CalcularPorcentaje(planesAprobados, planesAsignados.Count);
            int progresoAnual = CalcularPorcentaje(planesAsignados.Count, planesDisponibles);

            LblPlanPersonal.Text = $"{progresoPersonal}%";
            LblPlanPersonalDetalle.Text = $"{planesAprobados} de {planesAsignados.Count} capacitaciones aprobadas";

            LblPlanAnual.Text = $"{progresoAnual}%";
            LblPlanAnualDetalle.Text = $"{planesAsignados.Count} de {planesDisponibles} capacitaciones seleccionadas";
        }

        private int CalcularPorcentaje(int avance, int total)
        {
            // A zero total yields 0 instead of dividing by zero, for example when nothing is
            // assigned.
            if (total == 0)
            {
                return 0;
            }

            // Rounds halves up, so 1 of 8 (12.5) becomes 13 and 2 of 3 (66.67) becomes 67.
            return (int)Math.Round(avance * 100.0 / total, MidpointRounding.AwayFromZero);
        }

        private void AplicarFiltroCatalogo()
        {
            if (AllItemsCatalogo == null || AllItemsCatalogo.Count == 0)
            {
                // With an empty catalogue, the list keeps its previous ItemsSource.
                return;
            }

            HashSet<int> idsAsignados = AllItems != null
                ? new HashSet<int>(AllItems.Where(m => m.IdPlan.HasValue).Select(m => m.IdPlan.Value))
                : new HashSet<int>();

            // Shows only catalogue plans whose id is not among the assigned plan ids.
            this.PlanCapacitacion.ItemsSource = AllItemsCatalogo.Where(c => !idsAsignados.Contains(c.IdPlan)).ToList();
        }

        private async void MisCapacitaciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.CurrentSelection.Any())
                {
                    // If the selected item is not a DTOMisCapacitaciones, id is null, so the
                    // int.Parse below throws and the catch shows the error.
                    string id = (this.MisCapacitaciones.SelectedItem as DTOMisCapacitaciones)?.IdPlan.ToString();
                    var result = await DisplayActionSheet("¿Que deseas realizar?", "Cancelar", null, "Ver Material", "Eliminar");

                    if (result == "Ver Material")
                    {
                        int IdPlan = int.Parse(id);
                        int ProveedorPersonal = int.Parse(this.IdProveedorPersonal.Text);
                        var finval = await App.Manager.GetTrainingFinish(IdPlan, ProveedorPersonal);
                        // The material is opened only when no approved result exists for this plan
                        // and person.
                        if(finval != null && string.Equals(finval.Estado, "APROBADO", StringComparison.OrdinalIgnoreCase))
                        {
                            await DisplayAlert("Capacitación aprobada", "Ya no puede ver este material porque aprobó el examen con una nota de " + finval.Resultado + " puntos.", "Cerrar");
                        }
                        else
                        {
                            // Passes the plan, the person id and the dni read back from the
                            // labels.
                            await Navigation.PushAsync(new CapacitacionDetail(IdPlan, ProveedorPersonal, this.dni.Text));
                        }
                    }
                    if (result == "Eliminar")
                    {                                        
                        var result2 = await DisplayAlert("Confirmar", "¿Desea eliminar esta capacitación de su plan de estudio?. Al realizarlo procede a borrar todo el avance realizado sobre él.", "Aceptar", "Cancelar");
                    }                    

                    // Clearing the selection lets the same item be chosen again; the
                    // SelectionChanged this raises has an empty CurrentSelection, which the Any
                    // check skips.
                    this.MisCapacitaciones.SelectedItem = null;
                    id = null;
                    result = null;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        private async void PlanCapacitacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.CurrentSelection.Any())
                {
                    string Idp = (this.PlanCapacitacion.SelectedItem as DTOCapacitaciones)?.IdPlan.ToString();                                       
                    var result = await DisplayActionSheet("¿Que deseas realizar?", "Cancelar", null, "Seleccionar Capacitación");                    

                    if (result == "Seleccionar Capacitación")
                    {
                        var result2 = await DisplayAlert("Confirmar", "¿Desea asignarse esta capacitación?", "Aceptar", "Cancelar");                               

                        if (result2)
                        {
                            // IdTran carries the selected plan id, and IdPlanCapacitacion carries
                            // the person id taken from the label.
                            DTOTransactionComment comment = new DTOTransactionComment
                            {
                                IdTran = int.Parse(Idp),
                                Tabla = "PlanCapacitacionPersonal",
                                IdPlanCapacitacion = int.Parse(this.IdProveedorPersonal.Text),
                                FechaIngreso = DateTime.Now,
                                UsuarioIngreso = this.dni.Text,   
                                Estado = "ASIGNAR",
                                Comentario = "Asignado desde App Road Safety"
                            };
                            int TransCapId = await App.Manager.TransactionPlanCapacitacion(comment);

                            // A positive returned id counts as success. Reloading the assigned
                            // list also removes the plan from the catalogue and updates the
                            // progress labels.
                            if (TransCapId > 0)
                            {
                                await CargarMisCapacitaciones(int.Parse(this.IdProveedorPersonal.Text));
                                await DisplayAlert("Exito", "Capacitación Agregada a su plan de estudio.", "Cerrar");
                            }
                            else
                            {
                                await DisplayAlert("Error", "Capacitación no se pudo asignar.", "Cerrar");
                            }
                        }
                    }

                    // Reset like in the other handler, so the catalogue item can be chosen again.
                    this.PlanCapacitacion.SelectedItem = null;
                    Idp = null;
                    result = null;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");                
            }
        }

    }
}
