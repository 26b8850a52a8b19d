/*
 * Shows the training material for one plan and lets the user open a document or video in an
 * embedded web view, or go on to the exam. Each time the page appears, the list is loaded from
 * App.Manager. Picking an item asks through an action sheet which link to open. AbrirEnWebView
 * then hides the main panel and shows the web panel, and CerrarWebView reverses this, whether from
 * the close button or the hardware back button. The three constructor values are stored in fields
 * and later passed to the Preview page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoadSafety.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CapacitacionDetail : ContentPage
    {
        public int IdPlanimput = 0;
        public int IdProveedorPersonalImput = 0;
        public string UserDniImput;
        /// <summary>
        /// Holds the list from the last load and is replaced on every load.
        /// </summary>
        public List<DTOPlanCapacitacionMaterial> AllItems;

        public CapacitacionDetail(int IdPlan, int IdProveedorPersonal, string UserDni)
        {
            IdPlanimput = IdPlan;
            IdProveedorPersonalImput = IdProveedorPersonal;
            UserDniImput = UserDni;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including the return from Preview, so the list is fetched
            // again each time.
            CargarMaterialCapacitacion(IdPlanimput);
        }

        protected override bool OnBackButtonPressed()
        {
            // While the web panel is showing, back closes it and returns true so the press is
            // treated as handled, instead of leaving the page.
            if (PanelWebView.IsVisible)
            {
                CerrarWebView();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        public async void CargarMaterialCapacitacion(int idPlan)
        {
            AllItems = new List<DTOPlanCapacitacionMaterial>();
            AllItems = await App.Manager.GetCapacitacionesMaterial(idPlan);
            // An empty result leaves ItemsSource unchanged, so any list shown earlier stays on
            // screen.
            if (AllItems.Count > 0)
            {
                MaterialCapacitacion.ItemsSource = AllItems;
            }
        }

        // ================= SELECCIÓN EN LISTA =================

        async void MaterialCapacitacion_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                // Setting SelectedItem to null further down raises this event again with an empty
                // selection, and this return stops the action sheet from reopening.
                if (!e.CurrentSelection.Any()) return;

                // If no item is selected, both links are null, so either choice leads to the "no
                // material" alert.
                var item = MaterialCapacitacion.SelectedItem as DTOPlanCapacitacionMaterial;
                string rutaDocumento = item?.RutaDocumento?.ToString();
                string rutaVideo = item?.RutaVideo?.ToString();

                // Cancel returns the cancel text, which matches neither branch, so only the
                // selection is cleared.
                string action = await DisplayActionSheet(
                    "¿Qué deseas realizar?",
                    "Cancelar", null,
                    "Revisar Material", "Ver Video");

                if (action == "Revisar Material")
                {
                    if (string.IsNullOrWhiteSpace(rutaDocumento))
                    {
                        await DisplayAlert("Sin material", "Este item no tiene documento disponible.", "Cerrar");
                    }
                    else
                    {
                        AbrirEnWebView(rutaDocumento, "📄  Material");
                    }
                }

                if (action == "Ver Video")
                {
                    if (string.IsNullOrWhiteSpace(rutaVideo))
                    {
                        await DisplayAlert("Sin video", "Este material no tiene video disponible.", "Cerrar");
                    }
                    else
                    {
                        AbrirEnWebView(rutaVideo, "▶  Video");
                    }
                }

                // Clearing the selection lets the same item be tapped again.
                MaterialCapacitacion.SelectedItem = null;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        // ================= WEBVIEW =================

        private void AbrirEnWebView(string url, string titulo)
        {
            LblWebViewTitulo.Text = titulo;

            // Office and PDF links are escaped and wrapped in the embedded viewer URL. For
            // example, ".../Manual.PDF" lowercases to a ".pdf" ending and is wrapped, while a
            // video link is loaded unchanged.
            string urlFinal = EsDocumentoExterno(url)
                ? "https://docs.google.com/gview?embedded=true&url=" + Uri.EscapeDataString(url)
                : url;

            WebViewMaterial.Source = new UrlWebViewSource { Url = urlFinal };

            PanelPrincipal.IsVisible = false;
            PanelWebView.IsVisible = true;
        }

        private static bool EsDocumentoExterno(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;
            // The match is on the lowercased suffix only, so a link such as "a.pdf?x=1" does not
            // count as a document.
            string lower = url.ToLowerInvariant();
            return lower.EndsWith(".pdf")  || lower.EndsWith(".doc")  ||
                   lower.EndsWith(".docx") || lower.EndsWith(".xls")  ||
                   lower.EndsWith(".xlsx") || lower.EndsWith(".ppt")  ||
                   lower.EndsWith(".pptx");
        }

        private void WebViewMaterial_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Navigating and Navigated together show the spinner while a page loads and hide it
            // when loading ends.
            WebViewLoader.IsVisible = true;
            WebViewLoader.IsRunning = true;
        }

        private void WebViewMaterial_Navigated(object sender, WebNavigatedEventArgs e)
        {
            WebViewLoader.IsRunning = false;
            WebViewLoader.IsVisible = false;
        }

        private void BtnCerrarWebView_Clicked(object sender, System.EventArgs e)
        {
            CerrarWebView();
        }

        private void CerrarWebView()
        {
            WebViewLoader.IsRunning = false;
            WebViewLoader.IsVisible = false;
            // Loading a blank page stops any video or document from running after the panel is
            // hidden.
            WebViewMaterial.Source = new UrlWebViewSource { Url = "about:blank" };
            PanelWebView.IsVisible = false;
            PanelPrincipal.IsVisible = true;
        }

        // ================= EXAMEN =================

        private async void BtnExamen_Clicked(object sender, System.EventArgs e)
        {
            bool result = await DisplayAlert("Confirmar",
                "Para iniciar el examen deberá tomar una foto con la app. ¿Está de acuerdo?",
                "De Acuerdo", "Cancelar");
            if (result)
                await Navigation.PushAsync(new Views.Preview(UserDniImput, IdPlanimput, IdProveedorPersonalImput));
        }
    }
}
