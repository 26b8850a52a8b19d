/*
 * Shows the profile of a driver looked up by the identifier given to the constructor. Each time
 * the page appears, it loads the driver record, the approved entry schedule and the log entries
 * through App.Manager. It fills the labels, toggles the status frames and binds the log list, with
 * a busy indicator shown for the whole load. A button handler checks the edited email before
 * saving it. Static helpers build in code the view used for each log row.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace RoadSafety.Views
{
    public partial class PerfilUser : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by OnAppearing to look up the driver.
        /// </summary>
        public string dniimput;

        private Label RegIdSqLite, CodiUnicoReg, TxtNombres, TxtCargo, TxtEmpresa, TxtIdProveedor, TxtIdProveedorPersonal;
        private Label TxtIdPersona, TxtTipoSangre, TxtFechaInduccion, TxtFechaProximaInduccion, DesdeAprobado, HastaAprobado;
        private Label TxtIdIngreso, TxtAnioIngreso, TxtMesIngreso, TxtDiaIngreso, TxtFechaIngresoConsulta, TxtHoraIngresoConsulta;
        private Label TxtHoraIngreso, TxtMinutoIngreso;
        private StackLayout ScanQR, DivHoraIngreso, PageProfile;
        private ActivityIndicator Activity;
        private Image ImgPersona;
        private Entry Email;
        private Button ActualizarDatosButton;
        private Frame DivDiasAprobadoIngreso, DivDiasNoAgendadoIngreso, DivExpiradoInducccion;
        private CollectionView BitacoraPerfil;

        /// <summary>
        /// Only stores the identifier. No data is loaded until the page appears.
        /// </summary>
        public PerfilUser(string UserDni)
        {
            dniimput = UserDni;
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so the data is reloaded each time the page returns to view.
        /// Because the method is async void, its own catch has to handle any failure.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Activity.IsEnabled = true;
            Activity.IsRunning = true;
            Activity.IsVisible = true;

            try
            {
                var conductores = await App.Manager.GetConductor(dniimput);
                // Only the first record is used. With an empty result nothing is filled and
                // PageProfile is not made visible here.
                if (conductores.Count > 0)
                {
                    var conductor = conductores[0];
                    TxtNombres.Text = conductor.NombreCompleto;
                    TxtCargo.Text = conductor.Cargo;
                    TxtEmpresa.Text = conductor.Proveedor;
                    TxtIdPersona.Text = conductor.Identificacion;
                    TxtTipoSangre.Text = conductor.TipoSangre;
                    TxtFechaInduccion.Text = conductor.FechaIngresoConsulta;
                    TxtFechaProximaInduccion.Text = conductor.FechaProximaInduccion;
                    Email.Text = conductor.Email;
                    ImgPersona.Source = conductor.RutaFoto;
                    TxtIdProveedor.Text = conductor.IdProveedor.ToString();
                    TxtIdProveedorPersonal.Text = conductor.IdProveedorPersonal.ToString();

                    // The schedule is looked up by IdProveedorPersonal, not by the identifier. The
                    // two frames below are set to opposite values, so only one is visible.
                    var agendamiento = await App.Manager.GetConductorAgendamiento(conductor.IdProveedorPersonal);
                    DivDiasAprobadoIngreso.IsVisible = agendamiento != null;
                    DivDiasNoAgendadoIngreso.IsVisible = agendamiento == null;
                    if (agendamiento != null)
                    {
                        TxtIdIngreso.Text = agendamiento.IdIngresoDiasPersonalContratista.ToString();
                        DesdeAprobado.Text = agendamiento.FechaInicio.ToString("dd/MM/yyyy");
                        HastaAprobado.Text = agendamiento.FechaFin.ToString("dd/MM/yyyy");
                    }

                    // The banner shows only if the text parses exactly as dd/MM/yyyy and falls
                    // strictly before today. A date of yesterday shows it, today's date does not,
                    // and an empty or differently formatted string hides it.
                    DivExpiradoInducccion.IsVisible = DateTime.TryParseExact(conductor.FechaProximaInduccion, "dd/MM/yyyy",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime proximaInduccion) && proximaInduccion < DateTime.Today;

                    // The log is keyed by Identificacion, and the list is bound before the profile
                    // section is revealed.
                    BitacoraPerfil.ItemsSource = await App.Manager.GetConductorBtacora(conductor.Identificacion);
                    PageProfile.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the three lookups ends up here as an alert. The finally block
                // still hides the indicator.
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
            finally
            {
                Activity.IsEnabled = false;
                Activity.IsRunning = false;
                Activity.IsVisible = false;
            }
        }

        async void ActualizarDatos_Clicked(object sender, EventArgs e)
        {
            // The text is trimmed before validation. A null or blank entry is rejected.
            string correo = Email.Text?.Trim();
            if (string.IsNullOrEmpty(correo) || !Regex.IsMatch(correo, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                await DisplayAlert("Aviso", "Ingrese un email válido.", "Cerrar");
                return;
            }

            // The update is keyed by TxtIdPersona.Text, which OnAppearing filled from
            // Identificacion. A result above zero is reported as success.
            int grabado = await App.Manager.UpdateConductorEmail(TxtIdPersona.Text, correo);
            await DisplayAlert("Aviso", grabado > 0 ? "Email actualizado correctamente." : "No se pudo actualizar el email.", "Cerrar");
        }

        /// <summary>
        /// Holds a page reference in root, although LoadDataTemplate does not read it. Each call
        /// returns a new row view from CreateConsultaItemView.
        /// </summary>
        private sealed class PlantillaBitacora
        {
            public PerfilUser root;

            public object LoadDataTemplate()
            {
                return CreateConsultaItemView();
            }
        }

        /// <summary>
        /// Builds one log row: a plant heading, an entry column and an exit column of caption, date
        /// and time, then a thin separator. All bindings resolve against the row's BindingContext.
        /// </summary>
        private static View CreateConsultaItemView()
        {
            var container = new StackLayout
            {
                Spacing = 6,
                Padding = new Thickness(0, 4, 0, 4)
            };

            var plantaLabel = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#000A12"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            // stringFormat puts the pin before the bound Planta value.
            plantaLabel.SetBinding(Label.TextProperty, new Binding("Planta", stringFormat: "📍 {0}"));
            container.Children.Add(plantaLabel);

            // Two star columns split the width equally between entry and exit.
            var grid = new Grid
            {
                ColumnSpacing = 12,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var ingresoStack = new StackLayout { Spacing = 3 };
            Grid.SetColumn(ingresoStack, 0);
            ingresoStack.Children.Add(CreateCaptionLabel("INGRESO"));
            ingresoStack.Children.Add(CreateValueLabel("FechaIngresoConsulta", "#222222"));
            ingresoStack.Children.Add(CreateValueLabel("HoraIngresoConsulta", "#555555"));
            grid.Children.Add(ingresoStack);

            var salidaStack = new StackLayout { Spacing = 3 };
            Grid.SetColumn(salidaStack, 1);
            salidaStack.Children.Add(CreateCaptionLabel("SALIDA"));
            salidaStack.Children.Add(CreateValueLabel("FechaSalidaConsulta", "#222222"));
            salidaStack.Children.Add(CreateValueLabel("HoraSalidaConsulta", "#555555"));
            grid.Children.Add(salidaStack);

            container.Children.Add(grid);

            // A 1-unit-high light box separates consecutive rows.
            container.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#F0F0F0")
            });

            return container;
        }

        /// <summary>
        /// The caption text is fixed, with no binding.
        /// </summary>
        private static Label CreateCaptionLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 9,
                TextColor = Color.FromHex("#CB9F38"),
                FontAttributes = FontAttributes.Bold,
                CharacterSpacing = 1
            };
        }

        private static Label CreateValueLabel(string path, string color)
        {
            // The color comes from a hex string such as "#222222".
            var label = new Label
            {
                FontSize = 12,
                TextColor = Color.FromHex(color)
            };
            // The path names a property on the row item, for example "HoraSalidaConsulta".
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
