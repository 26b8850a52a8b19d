/*
 * Builds a DataTemplate whose items stack a bold gold date, the bound Comunicado text and a thin
 * grey divider.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    public partial class Home : ContentPage
    {
        private static DataTemplate CreateComunicadoTemplate()
        {
            // The factory runs once per item, so each item gets its own new labels rather than
            // sharing views.
            return new DataTemplate(() =>
            {
                var fechaLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#CB9F38"),
                    FontAttributes = FontAttributes.Bold,
                    CharacterSpacing = 1
                };
                // If the item lacks FechaIngreso, the binding fails quietly and the label stays
                // empty.
                fechaLabel.SetBinding(Label.TextProperty, "FechaIngreso");

                var comunicadoLabel = new Label
                {
                    FontSize = 13,
                    TextColor = Color.FromHex("#222222"),
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 5
                };
                // MaxLines 5 limits each item's height, so longer text is cut off.
                comunicadoLabel.SetBinding(Label.TextProperty, "Comunicado");

                var separador = new BoxView
                {
                    HeightRequest = 1,
                    Color = Color.FromHex("#F0F0F0"),
                    Margin = new Thickness(0, 4, 0, 0)
                };

                // Spacing 4 plus the divider's top margin 4 puts 8 units between text and divider.
                return new StackLayout
                {
                    Spacing = 4,
                    Padding = new Thickness(0, 4, 0, 4),
                    Children = { fechaLabel, comunicadoLabel, separador }
                };
            });
        }
    }
}
