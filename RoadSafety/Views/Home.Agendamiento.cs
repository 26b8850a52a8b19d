/*
 * Builds the row template for a list of trips. Each row shows, from top to bottom: a bold location
 * line, a horizontal row of three captioned fields (start date, end date and status), a wrapped
 * comment, and a thin divider. Two static helpers are shared building blocks: one places a small
 * gold caption above any value label, and the other creates a label bound to a date property. All
 * bindings use property names that are resolved against each row's binding context.
 */
namespace RoadSafety.Views
{
    public partial class Home : Xamarin.Forms.ContentPage
    {
        static Xamarin.Forms.DataTemplate CreateViajeItemTemplate()
        {
            // The lambda runs each time the list creates a row, so every row gets its own views
            // instead of sharing a single set.
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var planta = new Xamarin.Forms.Label
                {
                    FontSize = 13,
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                    TextColor = Xamarin.Forms.Color.FromHex("#000A12"),
                    LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap
                };
                // The format string adds a pin prefix to the bound text, so a value "Planta Norte"
                // is displayed as "📍 Planta Norte".
                planta.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("PlantaCentroDistribucion", stringFormat: "📍 {0}"));

                var estado = new Xamarin.Forms.Label
                {
                    FontSize = 12,
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                    TextColor = Xamarin.Forms.Color.FromHex("#2E7D32")
                };
                // Status is bound without a format, so its text is shown exactly as it arrives.
                estado.SetBinding(Xamarin.Forms.Label.TextProperty, "Estado");

                var comentario = new Xamarin.Forms.Label
                {
                    FontSize = 11,
                    TextColor = Xamarin.Forms.Color.FromHex("#666666"),
                    LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap
                };
                comentario.SetBinding(Xamarin.Forms.Label.TextProperty, "Comentario");

                return new Xamarin.Forms.StackLayout
                {
                    Spacing = 6,
                    Padding = new Xamarin.Forms.Thickness(0, 4, 0, 4),
                    Children =
                    {
                        planta,
                        new Xamarin.Forms.StackLayout
                        {
                            Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                            Spacing = 16,
                            Children =
                            {
                                CreateCampoViaje("INICIO", CreateFechaViaje("FechaInicio")),
                                CreateCampoViaje("FIN", CreateFechaViaje("FechaFin")),
                                CreateCampoViaje("ESTADO", estado)
                            }
                        },
                        comentario,
                        new Xamarin.Forms.BoxView
                        {
                            HeightRequest = 1,
                            Color = Xamarin.Forms.Color.FromHex("#F0F0F0")
                        }
                    }
                };
            });
        }

        /// <summary>
        /// Used for all three fields in the middle row; the caller supplies the value label and
        /// decides what it is bound to.
        /// </summary>
        static Xamarin.Forms.StackLayout CreateCampoViaje(string titulo, Xamarin.Forms.Label valor)
        {
            var etiqueta = new Xamarin.Forms.Label
            {
                Text = titulo,
                FontSize = 9,
                TextColor = Xamarin.Forms.Color.FromHex("#CB9F38"),
                FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                CharacterSpacing = 1
            };
            return new Xamarin.Forms.StackLayout
            {
                Spacing = 1,
                Children = { etiqueta, valor }
            };
        }

        static Xamarin.Forms.Label CreateFechaViaje(string path)
        {
            var fecha = new Xamarin.Forms.Label
            {
                FontSize = 12,
                TextColor = Xamarin.Forms.Color.FromHex("#222222")
            };
            // The format gives a two-digit day and month and a four-digit year, separated by
            // slashes. It is applied only when the bound value accepts that date format.
            fecha.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(path, stringFormat: "{0:dd/MM/yyyy}"));
            return fecha;
        }
    }
}
