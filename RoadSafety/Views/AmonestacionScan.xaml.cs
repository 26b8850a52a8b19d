/*
 * Lets a user scan a driver's QR code, look the driver up through the service manager, and
 * register an amonestación with a comment, optional lock days and an optional photo. A scan stops
 * the scanner and calls BuscarConductor, which fills the form and swaps the scanner panel for the
 * data panel. BtnFoto_Clicked keeps the photo bytes, and BtnRegistrar_Clicked builds the record
 * from the first driver found plus those bytes. After a record is saved, OnAppearing runs again to
 * return to scanning, and the back button never leaves the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using RoadSafety.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AmonestacionScan : ContentPage
    {
        /// <summary>
        /// Drivers returned by the last lookup. Only element 0 is used, and BtnRegistrar_Clicked
        /// reads it, so it needs a lookup that found someone.
        /// </summary>
        public List<DTOProveedorPersonal> _SessionList { get; set; }
        /// <summary>
        /// Bytes of the last photo taken, or null when there is none. BuscarConductor resets it for
        /// each new driver, so a photo never carries over to the next driver.
        /// </summary>
        public byte[] ArrayFoto1;
        /// <summary>
        /// Nothing in this class changes this flag, so OnBackButtonPressed always returns true.
        /// </summary>
        private bool blnShouldStay = true;

        public AmonestacionScan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnAppearing is also called directly after a saved registration. The form fields are not
        /// cleared here; the next successful lookup clears them.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ScanQR.IsVisible = true;
            DatosAmonestacion.IsVisible = false;
            scanView.IsScanning = true;
            scanView.IsAnalyzing = true;
        }

        public void scanView_OnScanResult(Result result)
        {
            // The work runs on the main thread because it changes views and shows alerts.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Scanning stops first so the same code is not read again while the lookup runs.
                // It restarts only when no driver is found or the lookup throws.
                scanView.IsScanning = false;
                scanView.IsAnalyzing = false;
                try
                {
                    await BuscarConductor(result.Text);
                }
                catch (Exception ex)
                {
                    // The spinner is hidden here because BuscarConductor hides it only after the
                    // service call returns, which does not happen when that call throws.
                    Activity.IsRunning = false;
                    Activity.IsVisible = false;
                    await DisplayAlert("Error", ex.Message, "Cerrar");
                    scanView.IsScanning = true;
                    scanView.IsAnalyzing = true;
                }
            });
        }

        async Task BuscarConductor(string IdentificacionImput)
        {
            Activity.IsRunning = true;
            Activity.IsVisible = true;
            // The code is trimmed and lower-cased before the lookup, so " ABC1 " is sent as
            // "abc1".
            _SessionList = await App.Manager.GetConductor(IdentificacionImput.Trim().ToLower());
            Activity.IsRunning = false;
            Activity.IsVisible = false;

            // An empty result shows a notice and resumes scanning, and the data panel stays
            // hidden.
            if (_SessionList.Count == 0)
            {
                await DisplayAlert("Aviso", "Conductor no registrado en Portal Safety.", "Cerrar");
                scanView.IsScanning = true;
                scanView.IsAnalyzing = true;
                return;
            }

            // Only the first driver is shown. The comment, lock days and photo left from a
            // previous driver are cleared before the data panel appears.
            TxtNombres.Text = _SessionList[0].NombreCompleto;
            TxtProveedor.Text = _SessionList[0].Proveedor;
            TxtComentario.Text = string.Empty;
            TxtDiasBloqueo.Text = string.Empty;
            ArrayFoto1 = null;
            ImgFoto.Source = null;
            ScanQR.IsVisible = false;
            DatosAmonestacion.IsVisible = true;
        }

        /// <summary>
        /// Takes one photo with the device camera and keeps its bytes. A capture that returns no
        /// file exits early and leaves any earlier photo in place.
        /// </summary>
        private async void BtnFoto_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Plugin.Media.CrossMedia.Current.Initialize();
                if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("Camara no habilitada", "Revise su dispositivo", "Cerrar");
                    return;
                }

                using (var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()))
                {
                    if (file == null)
                    {
                        await DisplayAlert("Camara", "No realizo captura", "Cerrar");
                        return;
                    }
                    using (var stream = file.GetStream())
                    {
                        // The bytes are copied out before the media file and its stream are
                        // disposed by the using blocks.
                        ArrayFoto1 = new BinaryReader(stream).ReadBytes((int)stream.Length);
                    }
                }
                // The factory wraps the kept array in a new MemoryStream each time the image asks
                // for its source, so the preview does not depend on the disposed camera stream.
                ImgFoto.Source = ImageSource.FromStream(() => new MemoryStream(ArrayFoto1));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        private async void BtnRegistrar_Clicked(object sender, EventArgs e)
        {
            // Only the comment is required; the lock days and the photo are optional.
            if (string.IsNullOrWhiteSpace(TxtComentario.Text))
            {
                await DisplayAlert("Aviso", "Ingrese el comentario de la amonestación.", "Cerrar");
                return;
            }

            try
            {
                // Lock days that are empty or not a number become 0, so the lock ends at today's
                // date. Entering "5" gives midnight five days after today.
                int.TryParse(TxtDiasBloqueo.Text, out int diasBloqueo);
                // One timestamp feeds every date field, so the entry date, the amonestación date
                // and its year, month and day agree. The Consulta fields hold the same dates as
                // dd/MM/yyyy text.
                DateTime fecha = DateTime.Now;
                DTOAmonestacionPersonalApp amonestacion = new DTOAmonestacionPersonalApp
                {
                    IdProveedorPersonal = _SessionList[0].IdProveedorPersonal,
                    Comentario = TxtComentario.Text.Trim(),
                    Estado = "ACTIVO",
                    FechaIngreso = fecha,
                    FechaAmonestacion = fecha,
                    FechaAmonestacionConsulta = fecha.ToString("dd/MM/yyyy"),
                    AnioAmonestacion = fecha.Year,
                    MesAmonestacion = fecha.Month,
                    DiaAmonestacion = fecha.Day,
                    DiasBloqueo = diasBloqueo,
                    FechaBloqueoHasta = fecha.Date.AddDays(diasBloqueo),
                    FechaBloqueoHastaConsulta = fecha.Date.AddDays(diasBloqueo).ToString("dd/MM/yyyy"),
                    Foto1 = ArrayFoto1
                };

                // A result above 0 counts as saved. Anything else shows an error and leaves the
                // form filled so it can be sent again.
                int grabado = await App.Manager.RegistroAmonestacion(amonestacion, true);
                if (grabado > 0)
                {
                    await DisplayAlert("Aviso", "Amonestación registrada correctamente.", "Cerrar");
                    // This goes back to scanning. The driver list and the fields stay until the
                    // next lookup replaces them.
                    OnAppearing();
                }
                else
                {
                    await DisplayAlert("Error", "No se pudo registrar la amonestación.", "Cerrar");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms that the back press was handled, so the page stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay)
            {
                return true;
            }

            base.OnBackButtonPressed();
            return false;
        }
    }
}
