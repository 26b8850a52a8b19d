/*
 * Checks what a signed-in user sees on Home, on Mi Perfil and on the geofence map, against the
 * portal's seed data. Each test gets its device from Dispositivo, reads the screen as text and
 * matches lines of the form "value (ControlName)" or "List[i]: cells". One test also reads the
 * portal's stored record back to see an update arrive.
 */
using System.Linq;
using Xunit;

namespace RoadSafety.Tests
{
    public class HomePerfilTests
    {
        [Fact]
        public void HomeDelConductor_MuestraSusDatosYListasPorSusPlantillas()
        {
            // One snapshot of the Home screen serves all the assertions below.
            var home = Dispositivo.ConductorEnHome().Screen();

            Assert.Contains("Transportes Andinos S.A. (Proveedor)", home);
            Assert.Contains("15/01/2099 (ProximaFechaInduccion)", home);
            Assert.Contains("QR 0912345678 (BarcodeImageView)", home);
            Assert.Contains("0 de 1 aprobadas (LblPlanPersonalDetalle)", home);
            Assert.Contains("1 de 3 seleccionadas (LblPlanAnualDetalle)", home);
            Assert.Contains("CollAgendamientos[0]: 📍 Planta Guayaquil | INICIO | 01/12/2026 | FIN | 31/12/2026 | ESTADO | APROBADO | Ingreso aprobado por Seguridad Industrial", home);
            Assert.Contains("CollComunicados[1]: 5/12/2026 08:00:00 | Velocidad máxima de 20 km/h dentro de las plantas.", home);
            // With the seed data, the communiqué list has exactly two entries, indexes 0 and 1.
            Assert.DoesNotContain("CollComunicados[2]", home);
            Assert.Contains("Bitacora[0]: 📍 Planta Guayaquil | INGRESO | 02/12/2026 | 08:15 | SALIDA | 02/12/2026 | 11:40", home);
            Assert.Contains("CollAmonestaciones[0]: 20/11/2026 09:30:00 | Exceso de velocidad en el patio de maniobras", home);
        }

        [Fact]
        public void HomeDelAdministrador_OcultaLoDelConductorYMuestraComunicados()
        {
            var home = Dispositivo.AdministradorEnMenu().Screen();
            // Driver-only parts such as the names field and the warnings section must not appear
            // for the administrator.
            Assert.DoesNotContain("(Nombres)", home);
            Assert.DoesNotContain("Amonestaciones", home);
            Assert.Contains("CollComunicados[0]: 1/12/2026 08:00:00 | Uso obligatorio del cinturón de seguridad en todas las rutas.", home);
        }

        [Fact]
        public void Perfil_ConAgendamiento_MuestraDiasAprobadosYBitacora()
        {
            // Menu index 1 is Mi Perfil, and Execute returns the screen as it stands after the
            // command.
            var perfil = Dispositivo.ConductorEnHome().Execute("select ListMenu 1");

            Assert.Contains("Conductor de tráiler (TxtCargo)", perfil);
            Assert.Contains("O+ (TxtTipoSangre)", perfil);
            Assert.Contains("01/12/2026 (DesdeAprobado)", perfil);
            Assert.Contains("31/12/2026 (HastaAprobado)", perfil);
            Assert.DoesNotContain("Sin días agendados", perfil);
            Assert.DoesNotContain("Inducción expirada", perfil);
            Assert.Contains("BitacoraPerfil[1]: 📍 Centro de Distribución Durán | INGRESO | 05/12/2026 | 14:05 | SALIDA | 05/12/2026 | 16:30", perfil);
        }

        [Fact]
        public void Perfil_InduccionExpiradaYSinAgendamiento()
        {
            // The second seeded driver has an expired induction and no schedule, so the profile
            // shows both notices instead of the approved-entry section.
            var perfil = Dispositivo.ConductorEnHome("0923456789").Execute("select ListMenu 1");

            Assert.Contains("María Fernanda López Vera (TxtNombres)", perfil);
            Assert.Contains("Sin días agendados para ingresar", perfil);
            Assert.Contains("Inducción expirada", perfil);
            Assert.DoesNotContain("Ingreso Aprobado a Planta", perfil);
        }

        [Fact]
        public void Perfil_ActualizarEmail_VacioAvisa_ValidoLlegaAlPortal()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("select ListMenu 1");
            // The trailing space types an empty value into Email, which the update rejects with a
            // dialog.
            host.Execute("type Email ");
            Assert.Contains("Ingrese un email válido.", host.Execute("tap ActualizarDatosButton"));
            // Closes the warning dialog so the form is back in front.
            host.Execute("answer Cerrar");

            host.Execute("type Email nuevo@transandinos.example");
            Assert.Contains("Email actualizado correctamente.", host.Execute("tap ActualizarDatosButton"));
            // Reads the driver's record straight from the portal, so the check proves the new
            // email was sent and not just shown.
            var conductor = Dispositivo.Portal.Where("conductores", "Identificacion", Dispositivo.Conductor).Single();
            Assert.Equal("nuevo@transandinos.example", (string)conductor["Email"]);
        }

        [Fact]
        public void Geocercas_MuestraLasGeocercasDelPortal()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("select ListMenu 3");
            // The map is opened, left for Home and opened again, and the assertions look only at
            // the second opening.
            host.Execute("select ListMenu 0");
            var mapa = host.Execute("select ListMenu 3");

            Assert.Contains("pin GOECERCA:Curva Peligrosa Km 12 @ -2.17, -79.9", mapa);
            Assert.Contains("pin GOECERCA:Puente de la Unidad Nacional @ -2.13, -79.8", mapa);
            // Counts map lines rather than pins: exactly three 170 m circles, while only two pins
            // are checked by name.
            Assert.Equal(3, mapa.Split('\n').Count(l => l.Contains("circle 170 m")));
        }
    }
}
