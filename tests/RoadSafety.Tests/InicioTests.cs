/*
 * Covers app start-up. On a fresh device the privacy policy and its link come before the login
 * choices, and the app goes straight to the driver's menu when a session is already stored
 * locally.
 */
using Xamarin.Essentials;
using Xunit;

namespace RoadSafety.Tests
{
    public class InicioTests
    {
        [Fact]
        public void Inicio_PoliticaDePrivacidadLuegoLogin()
        {
            var host = Dispositivo.Iniciar();
            Assert.Contains("== PoliticaPrivacidadApp ==", host.Screen());

            // Ver más shows up as a browser visit to the policy page.
            Assert.Contains("[browser] https://privacy.example/politicadeprivacidad.html", host.Execute("tap BtnVermas"));

            var login = host.Execute("tap BtnDeAcuerdo");
            Assert.Contains("== Login ==", login);
            Assert.Contains("(BtnLoginQR)", login);
            Assert.Contains("(BtnLoginIdent)", login);
            Assert.Contains("(BtnLoginAdmin)", login);
        }

        [Fact]
        public void Inicio_ConSesionGuardadaAbreElMenuDelConductor()
        {
            // The callback runs on the UI thread after the stored session is cleared and before
            // App is built. Wait() makes sure the record exists when App starts.
            var host = Dispositivo.Iniciar(() => App.Database.RegistroProveedorPersonal(new DA.SQLite.ProveedorPersonal
            {
                IdProveedorPersonal = 101,
                Identificacion = Dispositivo.Conductor,
                NombreCompleto = "Juan Carlos Pérez Mora"
            }).Wait());

            var home = host.Screen();
            Assert.Contains("ListMenu[1]: Mi Perfil", home);
            Assert.Contains("Juan Carlos Pérez Mora (Nombres)", home);
        }
    }
}
