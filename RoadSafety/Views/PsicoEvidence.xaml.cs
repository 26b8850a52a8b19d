/*
 * Captures a selfie with the device camera and a signature from the signature pad, then opens the
 * psychosomatic exam page modally for the DNI given to the constructor. The photo handler stores
 * the image bytes in selfieBytes, which the start handler checks before anything else. The start
 * button is only shown after a successful capture, and the start handler also checks for a
 * signature and asks for confirmation before navigating.
 */
using Plugin.Media;
using SignaturePad.Forms;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PsicoEvidence : ContentPage
    {
        /// <summary>
        /// Set only by a successful capture and kept across later failed attempts.
        /// </summary>
        private byte[] selfieBytes;
        /// <summary>
        /// Passed unchanged to WebViewExamenPsico when the exam starts.
        /// </summary>
        private readonly string dniimput;

        public PsicoEvidence(string userDni)
        {
            dniimput = userDni;
            InitializeComponent();
        }

        private async void BtnTomarFoto_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The plugin must be initialized before its camera availability flags are read.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("Cámara no habilitada", "Revise los permisos y la disponibilidad de la cámara.", "Cerrar");
                    return;
                }

                // With PhotoSize.Custom, the plugin scales the photo to CustomPhotoSize percent of
                // full size, here 70.
                using (var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Custom,
                    CustomPhotoSize = 70
                }))
                {
                    // The plugin returns null when the user cancels the capture.
                    if (file == null)
                    {
                        await DisplayAlert("Cámara", "No se realizó la captura.", "Cerrar");
                        return;
                    }

                    using (var stream = file.GetStream())
                    {
                        // The bytes are copied out so the image no longer depends on the media
                        // file or its stream once they are disposed.
                        selfieBytes = ReadStream(stream);
                    }
                }

                // The factory creates a new MemoryStream on each call, so the image can be
                // reloaded from the same bytes.
                ImgPhoto.Source = ImageSource.FromStream(() => new MemoryStream(selfieBytes));

                BtnIniciarEvaluacion.IsVisible = true;
            }
            catch (Exception ex)
            {
                // A failed capture hides the button, although a selfie from an earlier capture
                // stays in selfieBytes.
                BtnIniciarEvaluacion.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
        }

        private async void BtnIniciarEvaluacion_Clicked(object sender, EventArgs e)
        {
            // ✅ Validar que hay foto
            if (selfieBytes == null || selfieBytes.Length == 0)
            {
                await DisplayAlert("Advertencia", "Debe tomarse una foto antes de continuar.", "Cerrar");
                return;
            }

            byte[] firmaBytes;

            try
            {
                // ⚠️ GetImageStreamAsync devuelve Task<Stream> y Stream es IDisposable
                using (Stream signatureStream = await FirmaEvaluacion.GetImageStreamAsync(SignatureImageFormat.Png))
                {
                    // Si el usuario no firmó, el Stream puede estar vacío
                    if (signatureStream == null || signatureStream.Length == 0)
                    {
                        await DisplayAlert("Advertencia", "Debe firmar antes de continuar.", "Cerrar");
                        return;
                    }

                    firmaBytes = ReadStream(signatureStream);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Error al obtener la firma: " + ex.Message, "Cerrar");
                return;
            }

            // Also catches a stream that reported a length but yielded no bytes.
            if (firmaBytes == null || firmaBytes.Length == 0)
            {
                await DisplayAlert("Advertencia", "Debe firmar antes de continuar.", "Cerrar");
                return;
            }

            bool confirm = await DisplayAlert(
                "Confirmar",
                "¿Desea iniciar la evaluación psicosomática?",
                "Iniciar",
                "Cancelar"
            );

            if (confirm)
            {
                // Disabled while the modal is pushed to stop repeated taps from opening several
                // exam pages.
                BtnIniciarEvaluacion.IsEnabled = false;

                await Navigation.PushModalAsync(new WebViewExamenPsico(dniimput));

                BtnIniciarEvaluacion.IsEnabled = true;
            }
        }

        /// <summary>
        /// Reads input.Length bytes in one call, so the stream must support Length; disposing the
        /// reader also closes the input.
        /// </summary>
        private static byte[] ReadStream(Stream input)
        {
            using (var reader = new BinaryReader(input))
            {
                return reader.ReadBytes((int)input.Length);
            }
        }
    }
}
