/*
 * Builds the Home page and a reusable item template that shows a small red bold date above a
 * word-wrapped comment, with a thin pale divider closing each entry. The template reads
 * FechaIngreso and Comentario from whatever object each item is bound to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    public partial class Home : ContentPage
    {
        public Home()
        {
            // Loads the page's XAML markup; it must run before any element named in that markup is
            // used.
            InitializeComponent();
        }

        private static DataTemplate CrearPlantillaComentario()
        {
            // The factory runs once per displayed item, so each row gets its own labels.
            return new DataTemplate(() =>
            {
                var fecha = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#F44336"),
                    FontAttributes = FontAttributes.Bold,
                    CharacterSpacing = 1
                };
                fecha.SetBinding(Label.TextProperty, "FechaIngreso");

                var comentario = new Label
                {
                    FontSize = 13,
                    TextColor = Color.FromHex("#222222"),
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 5
                };
                // Text beyond five wrapped lines is cut off.
                comentario.SetBinding(Label.TextProperty, "Comentario");

                var separador = new BoxView
                {
                    HeightRequest = 1,
                    Color = Color.FromHex("#FFEBEE"),
                    Margin = new Thickness(0, 4, 0, 0)
                };

                return new StackLayout
                {
                    Spacing = 4,
                    Padding = new Thickness(0, 4, 0, 4),
                    Children = { fecha, comentario, separador }
                };
            });
        }
    }
}
