/*
 * Covers the three ways in, by QR, by identification and as administrator, with their warnings for
 * empty, unknown or wrong input and for an unreachable portal. It also covers the menu and
 * sign-out. A driver's sign-in is checked on screen and in the local session table, and for QR
 * also in the portal's login log.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace RoadSafety.Tests
{
    public class SesionTests
    {
        /// <summary>
        /// Counts stored sessions on the UI thread, and .Result waits for the database call.
        /// </summary>
        static int ConductoresGuardados() => UiThread.Current.Invoke(() => App.Database.GetSession().Result.Count);

        [Fact]
        public void IngresoQR_AbreElHomeDelConductorYLoGuarda()
        {
            var host = Dispositivo.Iniciar();
            host.Execute("tap BtnDeAcuerdo");
            host.Execute("tap BtnLoginQR");
            // The scanner view is fetched on the UI thread so the test can feed it a code
            // directly.
            var scanner = UiThread.Current.Invoke(() => host.Find<ZXingScannerView>("scanView"));
            Assert.True(scanner.Scan(Dispositivo.Conductor));
            // The code stays in view while the check waits on the portal: the scanner reads it no more.
            Assert.False(UiThread.Current.Invoke(() => scanner.Scan(Dispositivo.Conductor)));
            // Lets the pending portal check and navigation finish before the screen is read.
            UiThread.Current.WaitIdle();

            var home = host.Screen();
            Assert.Contains("== Home ==", home);
            Assert.Contains("Juan Carlos Pérez Mora (Nombres)", home);
            var guardado = UiThread.Current.Invoke(() => App.Database.GetSession().Result.Single());
            Assert.Equal(101, guardado.IdProveedorPersonal);
            var log = Dispositivo.Portal["logs"].Single();
            Assert.Equal(Dispositivo.Conductor, (string)log["Identificacion"]);
            // The device model in the log is the one the host reports.
            Assert.Equal("RoadSafety Host", (string)log["DeviceModel"]);
        }

        [Fact]
        public void IngresoPorIdentificacion_VacioYDesconocidoAvisan_ValidoAbreHome()
        {
            var host = Dispositivo.Iniciar();
            host.Execute("tap BtnDeAcuerdo");
            host.Execute("tap BtnLoginIdent");

            Assert.Contains("Ingrese su número de identificación.", host.Execute("tap BtnIngresar"));
            host.Execute("answer Cerrar");
            host.Execute("type TxtIdentificacion 0923456789");
            // With the portal unreachable, the identification sign-in shows a system error dialog.
            Assert.Contains("-- Error de sistema:", Dispositivo.SinPortal(host, "tap BtnIngresar"));
            host.Execute("answer Cerrar");
            // After each closed dialog the form is opened again with BtnLoginIdent, because
            // closing the dialog returns to Login.
            host.Execute("tap BtnLoginIdent");
            host.Execute("type TxtIdentificacion 0999999999");
            Assert.Contains("Identificacion no registrada en el sistema", host.Execute("tap BtnIngresar"));
            Assert.Contains("== Login ==", host.Execute("answer Cerrar"));
            host.Execute("tap BtnLoginIdent");
            host.Execute("type TxtIdentificacion 0923456789");
            Assert.Contains("María Fernanda López Vera (Nombres)", host.Execute("tap BtnIngresar"));
            // Only the successful attempt leaves a stored session, so there is exactly one.
            Assert.Equal(1, ConductoresGuardados());
        }

        [Fact]
        public void IngresoAdministrador_AbreElMenuAdmin_ClaveErradaAvisa()
        {
            var host = Dispositivo.Iniciar();
            host.Execute("tap BtnDeAcuerdo");
            host.Execute("tap BtnLoginAdmin");
            host.Execute("type TxtUsuario admin");
            host.Execute("type TxtClave otra");
            Assert.Contains("Usuario o contraseña incorrectos.", host.Execute("tap BtnIngresar"));
            host.Execute("answer Cerrar");
            host.Execute("type TxtClave Safety2026#1");
            // A password with extra characters is rejected too, so the match is exact and not a
            // prefix.
            Assert.Contains("Usuario o contraseña incorrectos.", host.Execute("tap BtnIngresar"));
            host.Execute("answer Cerrar");

            host.Execute("type TxtClave Safety2026");
            // With the right credentials but no portal, the admin path reports a plain error,
            // unlike the system error on the identification path.
            Assert.Contains("-- Error:", Dispositivo.SinPortal(host, "tap BtnIngresar"));
            host.Execute("answer Cerrar");
            // The same credentials, with the portal back in reach, now open the admin menu.
            var menu = host.Execute("tap BtnIngresar");
            Assert.Contains("ListMenu[1]: Telemetría", menu);
            Assert.Contains("ListMenu[3]: Amonestación Personal", menu);
            Assert.DoesNotContain("(Nombres)", menu);
        }

        [Fact]
        public void Menu_MuestraLaPaginaElegida()
        {
            var host = Dispositivo.ConductorEnHome();
            Assert.Contains("ListMenu[1]: Mi Perfil", host.Screen());

            Assert.Contains("== Plan de Capacitaciones ==", host.Execute("select ListMenu 2"));
            Assert.Contains("== Cerrar Sesión ==", host.Execute("select ListMenu 4"));
        }

        [Fact]
        public void CerrarSesion_BorraLaSesionYVuelveAlLogin()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("select ListMenu 4");
            host.Execute("tap BtnLogout");

            Assert.Contains("== Login ==", host.Execute("answer Aceptar"));
            // Sign-out empties the local session table.
            Assert.Equal(0, ConductoresGuardados());
            // A second app started on the same local data without Iniciar begins at the privacy
            // policy again, because no session is left.
            Assert.Contains("== PoliticaPrivacidadApp ==", new Host.HostDriver(() => new App()).Screen());
        }
    }
}
