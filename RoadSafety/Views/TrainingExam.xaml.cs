/*
 * Runs a training exam for one plan. When the page appears it loads the plan title and the plan's
 * questions through App.Manager and binds the questions to CollPreguntas. Tapping an enabled
 * question opens a popup of answer options. Picking an option posts the answer, adds its points to
 * a running total, disables the question and checks whether the exam is complete. Once every
 * question is disabled, the score, pass or fail status and a finish button appear. The finish
 * button posts a completion record and pushes MainPage modally.
 */
using RoadSafety.Models;
using RoadSafety.DA.SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingExam : ContentPage
    {
        /// <summary>
        /// Plan id given at construction; it selects the plan title, fetches the questions and is
        /// stamped on every posted answer and on the final record.
        /// </summary>
        public int IdPlanInput;
        public int IdProveedorPersonalInput;
        public string dniimput;
        /// <summary>
        /// Questions from the server; their IsPreguntaHabilitada flags double as exam progress,
        /// since VerificarFinExamen treats a question as answered once its flag is false.
        /// </summary>
        public List<DTOPregunta> AllItems;
        /// <summary>
        /// Whole-point score, raised only after an answer post succeeds; nothing in this page
        /// resets it.
        /// </summary>
        private int _resultadoTotal;
        private bool blnShouldStay = true;

        /// <summary>
        /// Question whose options popup is open, set before the options load so the option handler
        /// knows which question the chosen answer belongs to.
        /// </summary>
        private DTOPregunta preguntaActualSeleccionada;

        /// <summary>
        /// UserDni defaults to empty; it is sent as Identificacion in the finish record and handed
        /// back to MainPage when leaving.
        /// </summary>
        public TrainingExam(int IdPlan, int IdProveedorPersonal, string UserDni = "")
        {
            IdPlanInput = IdPlan;
            IdProveedorPersonalInput = IdProveedorPersonal;          
            dniimput = UserDni;
            InitializeComponent();
            LblIdPlan.Text = IdPlan.ToString();
            LblIdProveedorPersonal.Text = IdProveedorPersonal.ToString();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both loaders are async void and are not awaited, so they run concurrently, may
            // finish in either order and run again each time the page reappears.
            CargarInformacionPlan();
            CargarPreguntas();
        }

        /// <summary>
        /// The title falls back to "Plan de capacitacion #N" in three cases: a null or empty list,
        /// no entry with a matching IdPlan, or an exception. For example, plan 5 with no match
        /// shows "Plan de capacitacion #5".
        /// </summary>
        private async void CargarInformacionPlan()
        {
            try
            {
                List<DTOCapacitaciones> capacitaciones = await App.Manager.GetCapacitaciones();
                if (capacitaciones != null && capacitaciones.Count > 0)
                {
                    DTOCapacitaciones currentCapacitacion = capacitaciones.FirstOrDefault(c => c.IdPlan == IdPlanInput);
                    if (currentCapacitacion != null)
                    {
                        LblNombrePlan.Text = currentCapacitacion.TituloEncuesta;
                    }
                    else
                    {
                        LblNombrePlan.Text = $"Plan de capacitacion #{IdPlanInput}";
                    }
                }
                else
                {
                    LblNombrePlan.Text = $"Plan de capacitacion #{IdPlanInput}";
                }
            }
            catch (Exception ex)
            {
                LblNombrePlan.Text = $"Plan de capacitacion #{IdPlanInput}";
                await DisplayAlert("Error", "Error al cargar informacion del plan: " + ex.Message, "Cerrar");
            }
        }

        private async void CargarPreguntas()
        {
            try
            {
                ActivityInicial.IsRunning = true;
                ActivityInicial.IsVisible = true;

                AllItems = new List<DTOPregunta>();
                AllItems = await App.Manager.GetPreguntas(IdPlanInput);

                if (AllItems != null && AllItems.Count > 0)
                {
                    CollPreguntas.ItemsSource = AllItems;
                    // Run right after binding so the result frame and finish button match the
                    // fresh list; if every question arrives already disabled, the result shows at
                    // once.
                    VerificarFinExamen();
                }
                else
                {
                    await DisplayAlert("Informacion", "No hay preguntas disponibles para este plan de capacitacion.", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Error al cargar preguntas: " + ex.Message, "Cerrar");
            }
            finally
            {
                // The finally block hides the spinner whether the fetch succeeded, found nothing
                // or threw.
                ActivityInicial.IsRunning = false;
                ActivityInicial.IsVisible = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the page can only be left through the
            // cancel or finish buttons.
            return true; // Previene la nevegación back
        }

        private async void BtnCancelarExamen_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Confirmar", "¿Esta seguro de que desea cancelar el examen? Su examen se dara por terminado y regresara al Home.", "Si, Cancelar Examen", "Continuar Examen");
            if (answer)
            {
                // Leaves by pushing a new MainPage modally with the same DNI rather than popping
                // this page.
                await Navigation.PushModalAsync(new MainPage(dniimput));
            }
        }

        private async void CollPreguntas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection.FirstOrDefault() as DTOPregunta;
            // Clearing the selection below raises this event again with nothing selected; this
            // check ends that second call.
            if (currentSelection == null)
                return;

            // Deselect
            ((CollectionView)sender).SelectedItem = null;

            // Answered questions are disabled, so tapping them again only clears the highlight.
            if (!currentSelection.IsPreguntaHabilitada)
                return;

            preguntaActualSeleccionada = currentSelection;

            try
            {
                ActivityInicial.IsRunning = true;
                ActivityInicial.IsVisible = true;

                // Options are fetched by IdPreguntaPlan on every tap, not cached.
                List<DTORespuesta> opciones = await App.Manager.GetPreguntasOpciones(currentSelection.IdPreguntaPlan);
                if (opciones != null && opciones.Count > 0)
                {
                    // Show Options Modal
                    CollOpciones.ItemsSource = opciones;
                    LblPreguntaModal.Text = currentSelection.Titulo;
                    PopupOpciones.IsVisible = true;
                }
                else
                {
                    await DisplayAlert("Información", "No hay opciones de respuesta configuradas para esta pregunta.", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Error al cargar opciones de respuesta: " + ex.Message, "Cerrar");
            }
            finally
            {
                ActivityInicial.IsRunning = false;
                ActivityInicial.IsVisible = false;
            }
        }

        private async void CollOpciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection.FirstOrDefault() as DTORespuesta;
            if (currentSelection == null)
                return;

            // Deselect
            ((CollectionView)sender).SelectedItem = null;

            // Close Modal
            PopupOpciones.IsVisible = false;

            // With no stored question the popup just closes and nothing is posted.
            if (preguntaActualSeleccionada != null)
            {
                try
                {
                    ActivityInicial.IsRunning = true;
                    ActivityInicial.IsVisible = true;

                    // Crear respuesta
                    DTOTransactionRespuesta respuestaAEnviar = new DTOTransactionRespuesta()
                    {
                        IdDetalleRespuestaPlan = 0,
                        IdPlan = IdPlanInput,
                        IdPreguntaPlan = preguntaActualSeleccionada.IdPreguntaPlan,
                        IdOpcionPlan = currentSelection.IdOpcionPlan,
                        Valor = currentSelection.Valor,
                        Fecharegistro = DateTime.Now,
                        Resultado = currentSelection.Correcta ? preguntaActualSeleccionada.Valor : 0.0
                    };

                    // Resultado is the question's Valor when the chosen option is correct,
                    // otherwise 0. A correct answer to a question worth 2.0 adds 2. The cast to
                    // int drops fractions, so 1.5 adds 1.
                    int insertResult = await App.Manager.PostRespuesta(respuestaAEnviar);
                    // Only a result of exactly 1 counts as saved; any other value leaves the
                    // question enabled, so the user can tap it and answer again.
                    if (insertResult == 1)
                    {
                        _resultadoTotal += (int)respuestaAEnviar.Resultado;
                        preguntaActualSeleccionada.FondoColor = "#E0E0E0"; // Deshabilitar visualmente
                        // This flag is what marks the question answered for VerificarFinExamen and
                        // what blocks reopening it.
                        preguntaActualSeleccionada.IsPreguntaHabilitada = false;

                        await DisplayAlert("Respuesta seleccionada", "Has elegido: " + currentSelection.Valor, "Aceptar");

                        VerificarFinExamen();
                    }
                    else
                    {
                        await DisplayAlert("Error", "No se pudo guardar la respuesta. Por favor intente nuevamente.", "Aceptar");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", "Error al guardar: " + ex.Message, "Cerrar");
                }
                finally
                {
                    ActivityInicial.IsRunning = false;
                    ActivityInicial.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Closes the popup without posting; the stored question is replaced on the next tap.
        /// </summary>
        private void BtnCerrarModal_Clicked(object sender, EventArgs e)
        {
            PopupOpciones.IsVisible = false;
        }

        /// <summary>
        /// Shows the result only when the list is non-empty and no question is still enabled, and
        /// hides the frame and button otherwise. Any exception is swallowed, leaving the controls
        /// as they were.
        /// </summary>
        private void VerificarFinExamen()
        {
            try
            {
                if (AllItems != null && AllItems.Count > 0)
                {
                    bool allAnswered = AllItems.All(p => !p.IsPreguntaHabilitada);
                    if (allAnswered)
                    {
                        // The pass mark is 7: a total of 7 shows APROBADO in green, and a total of
                        // 6 shows REPROBADO in red.
                        string status = _resultadoTotal >= 7 ? "APROBADO" : "REPROBADO";

                        LblResultadoFinal.Text = $"{_resultadoTotal} pts";
                        LblEstadoFinal.Text = status;
                        LblEstadoFinal.TextColor = status == "APROBADO" ? Color.FromHex("#2e7d32") : Color.FromHex("#c62828");

                        FrameResultado.IsVisible = true;
                        BtnFinalizarExamen.IsVisible = true;
                    }
                    else
                    {
                        FrameResultado.IsVisible = false;
                        BtnFinalizarExamen.IsVisible = false;
                    }
                }
                else
                {
                    FrameResultado.IsVisible = false;
                    BtnFinalizarExamen.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Silenciar
            }
        }

        /// <summary>
        /// The button is disabled and the overlay shown for the duration of the post; finally
        /// restores both, even on the early returns.
        /// </summary>
        private async void BtnFinalizarExamen_Clicked(object sender, EventArgs e)
        {
            try
            {
                BtnFinalizarExamen.IsEnabled = false;
                LoadingOverlay.IsVisible = true;

                // Obtener nombre del proveedor de la sesion local
                List<ProveedorPersonal> session = await App.Database.GetSession();
                string nombreCompleto = string.Empty;
                string proveedorStr = string.Empty;

                // The name and provider come from the first local session row and stay empty
                // strings when there is none.
                if (session != null && session.Count > 0)
                {
                    nombreCompleto = session[0].NombreCompleto;
                    proveedorStr = session[0].Proveedor;
                }

                // Same rule as VerificarFinExamen, so the posted Estado matches the label on
                // screen.
                string status = _resultadoTotal >= 7 ? "APROBADO" : "REPROBADO";

                DTOTrainingFinish trainingFinish = new DTOTrainingFinish()
                {
                    IdTransactionTraining = 0,
                    IdPlan = IdPlanInput,
                    IdProveedorPersonal = IdProveedorPersonalInput,
                    Identificacion = dniimput,
                    Nombres = nombreCompleto,
                    Proveedor = proveedorStr,
                    FechaFinalizado = DateTime.Now,
                    Resultado = _resultadoTotal,
                    Estado = status
                };

                int insertResult = await App.Manager.PostTrainingFinish(trainingFinish);
                // Here only 0 is treated as failure, unlike answers, which need exactly 1. On
                // failure the method returns before navigation, so the user stays on the page and
                // can press finish again.
                if (insertResult == 0)
                {
                    await DisplayAlert("Advertencia", "No se pudo registrar el cierre del examen en el servidor. Comuníquese con soporte.", "Aceptar");
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Error al finalizar el examen: " + ex.Message, "Cerrar");
                return;
            }
            finally
            {
                LoadingOverlay.IsVisible = false;
                BtnFinalizarExamen.IsEnabled = true;
            }

            // Retornar al MainPage
            await DisplayAlert("Examen Completado", "Felicidades, has finalizado todas las preguntas del examen. Serás redirigido al Home.", "Aceptar");
            await Navigation.PushModalAsync(new MainPage(dniimput));
        }
    }
}
