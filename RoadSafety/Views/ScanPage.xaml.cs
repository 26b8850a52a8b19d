/*
 * Reads a QR code with the ZXing scanner view and passes its text to the inherited
 * VerificaIdentificacion. Each time the page appears it hides the activity indicator, shows the
 * scanner and resets the result.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing;
using System;
using System.Collections.Generic;
using RoadSafety.Models;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanPage : VerificaIdentificacionPage
    {
        /// <summary>
        /// "0" means no code has been read yet; OnAppearing resets it to this value.
        /// </summary>
        public string QRResult = "0";

        public ScanPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-arming the scanner here means each return to the page starts a new read.
            Activity.IsEnabled = false;
            Activity.IsRunning = false;
            Activity.IsVisible = false;
            ScanQR.IsVisible = true;
            scanView.IsScanning = true;
            scanView.IsAnalyzing = true;
            QRResult = "0";
        }

        [Obsolete]
        public async void scanView_OnScanResult(Result result)
        {
            try
            {
                // The handler changes view properties, so the work is posted to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    QRResult = result.Text;
                    if (QRResult != "0")
                    {
                        // Scanning and analysis stop before the await, so later frames don't
                        // trigger another verification.
                        ScanQR.IsVisible = false;
                        scanView.IsScanning = false;
                        scanView.IsAnalyzing = false;
                        await VerificaIdentificacion(QRResult);
                    }
                });
            }
            catch (System.Exception ex)
            {

                await base.DisplayAlert("Error de lectura o verifique sus datos que esten registrados en Portal Safety", ex.Message, "Cerrar");
            }
        }
    }
}
