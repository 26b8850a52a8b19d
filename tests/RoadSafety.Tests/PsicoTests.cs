/*
 * Drives the psychosomatic evaluation from Home through photo, signature and confirmation to the
 * WebView with the bundled test page. Without a signature a warning appears, and closing it
 * returns to the confirmation page.
 */
using System.IO;
using RoadSafety.Host;
using Xunit;

namespace RoadSafety.Tests
{
    public class PsicoTests
    {
        [Fact]
        public void EvaluacionPsicosomatica_DesdeHomeHastaElTestEnElWebView()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("tap BtnIniciarPsico");
            // The photo command hands the camera the image file that BtnTomarFoto will pick up.
            host.Execute("photo " + Dispositivo.Foto());
            host.Execute("tap BtnTomarFoto");
            host.Execute("sign FirmaEvaluacion");
            host.Execute("tap BtnIniciarEvaluacion");

            var pantalla = host.Execute("answer Iniciar");
            Assert.Contains("== Evaluación Psicosomática ==", pantalla);
            var fuente = host.Find<Xamarin.Forms.WebView>("WebExamen").Source.ToString();
            Assert.Equal("file:///android_asset/apppsico/index.html", fuente);
            // AssetPath maps the android_asset URL to a local file, so the page's content can be
            // read from disk.
            Assert.Contains("Test de reflejos", File.ReadAllText(HostDriver.AssetPath(fuente)));
        }

        [Fact]
        public void EvaluacionPsicosomatica_SinFirmaAvisa()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("tap BtnIniciarPsico");
            host.Execute("photo " + Dispositivo.Foto());
            host.Execute("tap BtnTomarFoto");

            // There is no sign step here, so starting the evaluation is refused.
            var pantalla = host.Execute("tap BtnIniciarEvaluacion");
            Assert.Contains("Debe firmar antes de continuar.", pantalla);
            Assert.Contains("== Confirmar evaluación ==", host.Execute("answer Cerrar"));
        }
    }
}
