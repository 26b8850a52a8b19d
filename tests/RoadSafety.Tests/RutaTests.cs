/*
 * Follows a driver's trip: the questionnaire that blocks on a yes answer or an empty plate,
 * creation of the trip, geofence warnings as the position changes, and finishing the trip.
 * Assertions read both the portal's tables and the local trip count, because a trip must reach
 * both.
 */
using System.Linq;
using RoadSafety.Host;
using Xamarin.Forms;
using Xunit;

namespace RoadSafety.Tests
{
    public class RutaTests
    {
        /// <summary>
        /// Reads the local trip list on the UI thread, and .Result blocks until the database call
        /// finishes.
        /// </summary>
        static int ViajesLocales() => UiThread.Current.Invoke(() => App.Database.GetRoadViaje().Result.Count);

        /// <summary>A driver's new trip, from Home through the questionnaire and the disclosure to Ruta, far from every geofence.</summary>
        static HostDriver HastaLaRuta()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("tap BtnNuevaRutaHome");
            host.Execute("type Placa GBA1234");
            host.Execute("tap BtnFinalizarCuestionario");
            // The position is set before Continuar so Ruta opens with it.
            host.Execute("location -2.20 -79.95");
            host.Execute("tap BtnContinuar");
            return host;
        }

        [Fact]
        public void Cuestionario_RespuestaSiDetieneLaRuta_PlacaVaciaAvisa()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("tap BtnNuevaRutaHome");
            host.Execute("toggle TrastornoSuenoSi");
            // Question 4 answered yes stops the route ahead of the plate check, which would also
            // fail on the empty plate, and nothing reaches the portal.
            Assert.Contains("Respondió SI en la(s) pregunta(s) 4.", host.Execute("tap BtnFinalizarCuestionario"));
            host.Execute("answer Cerrar");
            Assert.Empty(Dispositivo.Portal["viajes"]);

            // Toggling back to no leaves the plate empty, so the plate check now fails.
            host.Execute("toggle TrastornoSuenoSi");
            Assert.Contains("La placa del vehiculo no es válida", host.Execute("tap BtnFinalizarCuestionario"));
            host.Execute("answer ACEPTAR");
            Assert.Empty(Dispositivo.Portal["viajes"]);
            Assert.Equal(0, ViajesLocales());
        }

        [Fact]
        public void CuestionarioValido_CreaLaRutaYAbreDisclosureLuegoRuta()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("tap BtnNuevaRutaHome");
            host.Execute("type Placa GBA1234");
            Assert.Contains("[Continuar] (BtnContinuar)", host.Execute("tap BtnFinalizarCuestionario"));

            var viaje = Dispositivo.Portal["viajes"].Single();
            Assert.Equal(Dispositivo.Conductor, (string)viaje["IdentificacionConductor"]);
            Assert.Equal("GBA1234", (string)viaje["RutaDestino"]);
            // The plate is stored in RutaDestino, and a new trip starts in PROCESO.
            Assert.Equal("PROCESO", (string)viaje["Estado"]);
            Assert.Equal(1, ViajesLocales());
            host.Execute("location -2.20 -79.95");
            // The route label carries the portal's trip id, which ties the screen to the portal
            // record.
            Assert.Contains("Ruta N° " + (int)viaje["IdRoadViajeControl"] + " (LblIdRuta)", host.Execute("tap BtnContinuar"));
        }

        [Fact]
        public void Ruta_LejosSinAdvertencia_CercaAdvierteYElPortalLaRegistra()
        {
            var host = HastaLaRuta();
            var lejos = host.Screen();
            Assert.Contains("Curva Peligrosa Km 12 (LblProximaGeocerca)", lejos);
            Assert.Null(host.Dialog);
            Assert.Empty(Dispositivo.Portal["advertencias"]);

            // About 0.0005 degrees off on each axis, roughly 80 m from the pin shown at -2.17,
            // -79.9, so inside a 170 m circle.
            host.Execute("location -2.1705 -79.9005");
            // Actualizar rechecks the position, and the warning dialog and the portal record come
            // from this same step.
            Assert.Contains("Se aproxima a la geocerca Curva Peligrosa Km 12.", host.Execute("tap BtnActualizar"));
            var advertencia = Dispositivo.Portal["advertencias"].Single();
            Assert.Equal("Curva Peligrosa Km 12", (string)advertencia["GeocercaRoute"]);
            var pantalla = host.Execute("answer Cerrar");
            Assert.Contains("CollAdvertencias[0]: ⚠ Curva Peligrosa Km 12", pantalla);
            // After the warning, the next geofence moves on to the school zone.
            Assert.Contains("Zona Escolar Durán (LblProximaGeocerca)", pantalla);
        }

        [Fact]
        public void FinalizarRuta_ElPortalLaFinalizaYSeBorraLaRutaLocal()
        {
            var host = HastaLaRuta();
            host.Execute("tap BtnFinalizarRuta");

            var home = host.Execute("answer Aceptar");
            Assert.Contains("0 (LblRutaproceso)", home);
            Assert.Equal("FINALIZADO", (string)Dispositivo.Portal["viajes"].Single()["Estado"]);
            // Finishing updates the portal's state and clears the local trip, so the Home counter
            // reads 0.
            Assert.Equal(0, ViajesLocales());
        }
    }
}
