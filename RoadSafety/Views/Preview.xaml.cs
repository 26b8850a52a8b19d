/*
 * Captures a photo of the user, collects a signature, records the start of a training exam and
 * then opens the exam page. The photo handler fills ArrayFoto1 and reveals the start button, and
 * the start handler reads that array. So a capture must succeed before the start step, which then
 * asks for confirmation, requires a drawn signature, posts one transaction through App.Manager and
 * pushes TrainingExam only when the post returns a positive result.
 */
using RoadSafety.Models;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.Mime.MediaTypeNames;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Preview : ContentPage
    {
        /// <summary>
        /// Bytes of the last captured photo, sent as Foto in the transaction; null until a capture
        /// succeeds.
        /// </summary>
        public byte[] ArrayFoto1;
        public string dniimput;
        public int idPlan;
        public int idProveedorPersonal;
        /// <summary>
        /// IdPlan and IdProveedorPersonal default to 0 and are copied unchanged into the
        /// transaction and into TrainingExam.
        /// </summary>
        public Preview(string UserDni, int IdPlan = 0, int IdProveedorPersonal = 0)
        {
            dniimput = UserDni;
            idPlan = IdPlan;
            idProveedorPersonal = IdProveedorPersonal;
            InitializeComponent();
            // Set after InitializeComponent, since the named controls exist only then; the start
            // button stays hidden until a photo is taken.
            BtnIniciarExamen.IsVisible = false;
        }

        private async void BtnPreview_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The plugin must be initialized before the availability checks below return
                // reliable values.
                await Plugin.Media.CrossMedia.Current.Initialize();

                if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("Camara no habilitada", "Revise su dispositivo", "Cerrar");
                    return;
                }

                // With PhotoSize.Custom, CustomPhotoSize 70 scales the photo to 70 percent of full
                // size, and SaveToAlbum also keeps a copy in the device gallery.
                var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                {
                    SaveToAlbum = true,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Custom,
                    CustomPhotoSize = 70
                });
                // A null file means the user closed the camera without taking a picture.
                if (file == null)
                {
                    await DisplayAlert("Camara", "No realizo captura", "Cerrar");
                    return;
                }

                // Bytes are copied out before the file is disposed, and the image source builds a
                // new MemoryStream over the array whenever it needs one.
                ArrayFoto1 = ReadImage(file.GetStream());
                file.Dispose();
                imgPhoto.Source = ImageSource.FromStream(() => new MemoryStream(ArrayFoto1));
                BtnIniciarExamen.IsVisible = true;
            }
            catch (Exception ex)
            {
                // Any failure hides the start button again, even if an earlier photo is still
                // held.
                BtnIniciarExamen.IsVisible = false;
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }

        }

        /// <summary>
        /// Reads Length bytes from the current position, so the stream must report its length; a
        /// 2,048-byte stream at position 0 gives 2,048 bytes, and disposing the reader also closes
        /// the input stream.
        /// </summary>
        public byte[] ReadImage(Stream Imput)
        {
            using (var binaryReader = new BinaryReader(Imput))
            {
                return binaryReader.ReadBytes((int)Imput.Length);
            }
        }

        private async void BtnIniciarExamen_Clicked(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("Confirmar", "¿Desea iniciar el examen de este plan de capacitacion?. Recuerde que una vez iniciado no puede repetirlo solo tiene 1 intento.", "De Acuerdo", "Cancelar");

            if (answer)
            {
                if (ArrayFoto1 == null || ArrayFoto1.Length == 0)
                {
                    await DisplayAlert("Advertencia", "Debe tomarse una foto antes de continuar.", "Cerrar");
                    return;
                }

                byte[] firmaBytes = null;
                try
                {
                    // The signature pad yields a PNG stream, which is null or empty when nothing
                    // was drawn.
                    var firmaStream = await FirmaExamen.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
                    if (firmaStream == null || firmaStream.Length == 0)
                    {
                        await DisplayAlert("Advertencia", "Debe firmar antes de continuar.", "Cerrar");
                        return;
                    }

                    if (firmaStream != null)
                    {
                        firmaBytes = ReadImage(firmaStream);
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", "Error al obtener la firma: " + ex.Message, "Cerrar");
                    return;
                }

                // Estado "EXAMEN" marks this record as the exam start, stamped with local device
                // time.
                DTOTransactionTraining transaction = new DTOTransactionTraining
                {
                    IdPlan = idPlan,
                    IdProveedorPersonal = idProveedorPersonal,
                    Foto = ArrayFoto1,
                    FirmaRealizada = firmaBytes,
                    FechaIngreso = DateTime.Now,
                    Estado = "EXAMEN"
                };

                int resultado = await App.Manager.PostTraining(transaction);
                // Hiding the button before navigating keeps this page from posting the single
                // attempt a second time.
                if (resultado > 0)
                {
                    BtnIniciarExamen.IsVisible = false;
                    await Navigation.PushModalAsync(new TrainingExam(idPlan, idProveedorPersonal, dniimput));
                }
                else
                {
                    await DisplayAlert("Error", "No se pudo registrar el inicio del examen. Intente nuevamente.", "Cerrar");
                }
            }
        }


        [Obsolete]
        private async void BtnHome_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new MainPage(dniimput));
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the page stays open while
        /// blnShouldStay is true.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (blnShouldStay)
            {
                return true;
            }
            else
            {
                base.OnBackButtonPressed();
                return false;
            }
        }

        bool blnShouldStay = true;
    }
}
