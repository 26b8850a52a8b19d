/*
 * Shows a Xamarin.Forms page that loads a local HTML app from the Android assets into a WebView,
 * or a notice on other platforms. The back button walks the web history before closing the modal
 * page, and the exit button asks for confirmation before opening MainPage with the stored ID.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewExamenPsico : ContentPage
    {
        /// <summary>
        /// Kept only to pass on to MainPage when the user exits.
        /// </summary>
        private readonly string dniimput;

        public WebViewExamenPsico(string userDni)
        {
            dniimput = userDni;
            // Must run before WebExamen is used, since the XAML creates that control.
            InitializeComponent();

            // 🔥 SOLO Android funciona para esta evaluación
            if (Device.RuntimePlatform == Device.Android)
            {
                WebExamen.Source = "file:///android_asset/apppsico/index.html";
            }
            else
            {
                WebExamen.Source = new HtmlWebViewSource
                {
                    Html = "<html><body><h3>La evaluación sólo está disponible en dispositivos Android</h3></body></html>"
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (WebExamen.CanGoBack)
            {
                WebExamen.GoBack();
                return true;
            }
            else
            {
                CerrarPantalla();
                // Returning true keeps the platform's default back handling from also running.
                return true;
            }
        }

        private async void BtnSalir_Clicked(object sender, System.EventArgs e)
        {
            bool confirm = await DisplayAlert("Confirmar", "¿Está seguro de que desea salir de la evaluación?", "Sí", "No");
            // Answering "No" leaves the user in the page.
            if (confirm)
            {
                await Navigation.PushModalAsync(new MainPage(dniimput));
            }
        }

        /// <summary>
        /// Being async void, the pop isn't awaited by OnBackButtonPressed, which returns first.
        /// </summary>
        private async void CerrarPantalla()
        {
            await Navigation.PopModalAsync();
        }
    }
}
