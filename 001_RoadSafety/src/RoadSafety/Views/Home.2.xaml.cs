using System;
using System.Linq;
using RoadSafety.Modelos;
using RoadSafety.Servicios;
using RoadSafety.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        Datos objDatos = new Datos();

        public Home()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            CV_Historial.SelectionChanged += CV_Historial_SelectionChanged;
        }

        private async void CV_Historial_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.FirstOrDefault() is Entradas seleccionado)
            {
                CV_Historial.SelectedItem = null;
                await Navigation.PushAsync(new DetalleRegistro(seleccionado));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            CV_Historial.ItemsSource = await objDatos.Obtener_Filtro_Entradas(
                Globales.CorreoUsuario,
                Globales.EntradaCasaAlqPlanta,
                Globales.EntradaCasaAlqNumApto);
        }

        private sealed class PlantillaRegistro
        {
            internal object LoadDataTemplate()
            {
                var contenedor = new StackLayout
                {
                    Spacing = 6,
                    Padding = new Thickness(0, 4, 0, 4)
                };

                var lblPlanta = new Label
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgb(0, 10, 18),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                lblPlanta.SetBinding(Label.TextProperty, new Binding("Planta", stringFormat: "📍 {0}"));
                contenedor.Children.Add(lblPlanta);

                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 12
                };
                grid.Children.Add(CrearColumna(0, "INGRESO", "FechaIngresoConsulta", "HoraIngresoConsulta"));
                grid.Children.Add(CrearColumna(1, "SALIDA", "FechaSalidaConsulta", "HoraSalidaConsulta"));
                contenedor.Children.Add(grid);

                contenedor.Children.Add(new BoxView
                {
                    HeightRequest = 1,
                    Color = Color.FromRgb(240, 240, 240)
                });

                return contenedor;
            }

            private static StackLayout CrearColumna(int columna, string titulo, string rutaFecha, string rutaHora)
            {
                var columnaLayout = new StackLayout { Spacing = 3 };
                Grid.SetColumn(columnaLayout, columna);

                columnaLayout.Children.Add(new Label
                {
                    Text = titulo,
                    FontSize = 9,
                    TextColor = Color.FromRgb(203, 159, 56),
                    FontAttributes = FontAttributes.Bold,
                    CharacterSpacing = 1
                });

                var lblFecha = new Label
                {
                    FontSize = 12,
                    TextColor = Color.FromRgb(34, 34, 34)
                };
                lblFecha.SetBinding(Label.TextProperty, new Binding(rutaFecha));
                columnaLayout.Children.Add(lblFecha);

                var lblHora = new Label
                {
                    FontSize = 12,
                    TextColor = Color.FromRgb(85, 85, 85)
                };
                lblHora.SetBinding(Label.TextProperty, new Binding(rutaHora));
                columnaLayout.Children.Add(lblHora);

                return columnaLayout;
            }
        }
    }
}
