using Xamarin.Forms;

namespace RoadSafety.Views
{
    public partial class PerfilUser : ContentPage
    {
        private static View CreateConsultaItemView()
        {
            var container = new StackLayout
            {
                Spacing = 6d,
                Padding = new Thickness(0d, 4d, 0d, 4d)
            };

            var plantaLabel = new Label
            {
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#000A12"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            plantaLabel.SetBinding(Label.TextProperty, new Binding("Planta", stringFormat: "📍 {0}"));
            container.Children.Add(plantaLabel);

            var grid = new Grid
            {
                ColumnSpacing = 12d,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var ingresoStack = new StackLayout { Spacing = 3d };
            Grid.SetColumn(ingresoStack, 0);
            ingresoStack.Children.Add(CreateCaptionLabel("INGRESO"));
            ingresoStack.Children.Add(CreateValueLabel("FechaIngresoConsulta", "#222222"));
            ingresoStack.Children.Add(CreateValueLabel("HoraIngresoConsulta", "#555555"));
            grid.Children.Add(ingresoStack);

            var salidaStack = new StackLayout { Spacing = 3d };
            Grid.SetColumn(salidaStack, 1);
            salidaStack.Children.Add(CreateCaptionLabel("SALIDA"));
            salidaStack.Children.Add(CreateValueLabel("FechaSalidaConsulta", "#222222"));
            salidaStack.Children.Add(CreateValueLabel("HoraSalidaConsulta", "#555555"));
            grid.Children.Add(salidaStack);

            container.Children.Add(grid);

            container.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                Color = Color.FromHex("#F0F0F0")
            });

            return container;
        }

        private static Label CreateCaptionLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 9d,
                TextColor = Color.FromHex("#CB9F38"),
                FontAttributes = FontAttributes.Bold,
                CharacterSpacing = 1d
            };
        }

        private static Label CreateValueLabel(string path, string color)
        {
            var label = new Label
            {
                FontSize = 12d,
                TextColor = Color.FromHex(color)
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
