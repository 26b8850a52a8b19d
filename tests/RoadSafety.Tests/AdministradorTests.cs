/*
 * Drives the administrator's screens through the host's text commands and checks the screens that
 * come back: a plate lookup that warns on an empty plate, and a warning registered against a
 * scanned driver that the driver later sees on his own Home.
 */
using RoadSafety.Host;
using Xunit;

namespace RoadSafety.Tests
{
    public class AdministradorTests
    {
        [Fact]
        public void Telemetria_PlacaVaciaAvisa_PlacaDelPortalMuestraSusDatos()
        {
            var host = Dispositivo.AdministradorEnMenu();
            host.Execute("select ListMenu 1");
            Assert.Contains("Ingrese la placa a consultar.", host.Execute("tap BuscarPlaca"));
            host.Execute("answer Cerrar");

            // The plate is typed in lowercase, and the portal stub matches plates ignoring case,
            // so it still finds the seeded record that is shown as GBA1234.
            host.Execute("type PlacaTelemetria gba1234");
            var pantalla = host.Execute("tap BuscarPlaca");
            Assert.Contains("GBA1234 (ResultPlaca)", pantalla);
            Assert.Contains("3 (AculMesExcesoVelocidad)", pantalla);
            Assert.Contains("Transportes Andinos S.A. (Proveedor)", pantalla);
        }

        [Fact]
        public void Amonestacion_RegistradaApareceEnElHomeDelConductor()
        {
            var host = Dispositivo.AdministradorEnMenu();
            host.Execute("select ListMenu 3");
            Assert.Contains("Conductor no registrado en Portal Safety.", host.Execute("scan 0999999999"));
            host.Execute("answer Cerrar");
            // Run through Dispositivo.SinPortal, the same scan is expected to end in an error
            // screen, while the plain scan right after it succeeds.
            Assert.Contains("-- Error:", Dispositivo.SinPortal(host, "scan 0923456789"));
            host.Execute("answer Cerrar");
            Assert.Contains("María Fernanda López Vera (TxtNombres)", host.Execute("scan 0923456789"));
            Assert.Contains("Ingrese el comentario de la amonestación.", host.Execute("tap BtnRegistrar"));
            host.Execute("answer Cerrar");

            host.Execute("type TxtComentario No uso de cinturón");
            host.Execute("type TxtDiasBloqueo 3");
            host.Execute("photo " + Dispositivo.Foto());
            host.Execute("tap BtnFoto");
            Assert.Contains("Amonestación registrada correctamente.", host.Execute("tap BtnRegistrar"));
            host.Execute("answer Cerrar");
            // Scanning another driver right after the registration shows no photo, so the picture
            // taken for the warning does not carry over.
            Assert.Contains("<img none> (ImgFoto)", host.Execute("scan 0912345678"));

            host.Execute("select ListMenu 4");
            host.Execute("tap BtnLogout");
            host.Execute("answer Aceptar");
            host.Execute("tap BtnLoginQR");
            // After logging out and logging in by QR as the warned driver, the comment typed above
            // appears on that driver's Home.
            Assert.Contains("| No uso de cinturón", host.Execute("scan 0923456789"));
        }
    }
}
