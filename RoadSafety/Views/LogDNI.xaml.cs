/*
 * Login page where the driver types an identification number. A non-blank value goes to the base
 * page's VerificaIdentificacion, which does the lookup, the logging and the navigation.
 */
using System;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogDNI : VerificaIdentificacionPage
    {
        public LogDNI()
        {
            InitializeComponent();
        }

        [Obsolete]
        async void BtnIngresar_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtIdentificacion.Text))
            {
                await DisplayAlert("Aviso", "Ingrese su número de identificación.", "Cerrar");
                return;
            }

            await VerificaIdentificacion(TxtIdentificacion.Text);
        }
    }
}
