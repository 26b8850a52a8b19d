/*
 * Builds, in code, the view tree for one logbook entry: a bold label bound to Planta, a two-column
 * grid for entry and exit, and a thin divider line. LoadDataTemplate assembles the root layout and
 * calls CrearColumna twice, once per column, passing the title and the property paths for date and
 * time. All bindings are path-based, so they resolve against whatever BindingContext the returned
 * layout receives.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    public partial class Home : ContentPage
    {
        private sealed class PlantillaRegistro
        {
            /// <summary>
            /// Each call creates a new StackLayout with its own labels and bindings, so no views
            /// are shared between rows; the result is returned as object.
            /// </summary>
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
                // The stringFormat puts the pin symbol before the value, so a Planta of "Norte"
                // shows as "📍 Norte".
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
                // Indexes 0 and 1 match the two Star columns, which split the width evenly.
                grid.Children.Add(CrearColumna(0, "INGRESO", "FechaIngresoConsulta", "HoraIngresoConsulta"));
                grid.Children.Add(CrearColumna(1, "SALIDA", "FechaSalidaConsulta", "HoraSalidaConsulta"));
                contenedor.Children.Add(grid);

                // A 1-unit-high light BoxView serves as the separator under each entry.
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
                // Sets the attached column property before the grid lays out its children; without
                // it both columns would sit in column 0 and overlap.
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
                // The path is bound with no format, so the label shows the bound value as is.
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
