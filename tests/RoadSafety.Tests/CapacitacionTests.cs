/*
 * Walks a driver through training plans with the host's commands: choosing a catalog plan, reading
 * its material, starting the exam with a selfie and a signature, and answering it. Each test
 * starts from Dispositivo.ConductorEnHome and checks both the screen text and the records the
 * portal ends up holding in misPlanes, examenes, respuestas and resultados. The helpers chain,
 * because HastaElExamen runs HastaElInicioDelExamen first, so changing the exam's opening steps
 * changes every test built on either one.
 */
using System.Linq;
using RoadSafety.Host;
using Xamarin.Forms;
using Xunit;

namespace RoadSafety.Tests
{
    public class CapacitacionTests
    {
        /// <summary>From the driver's Home to the exam start (Preview) of plan 1.</summary>
        static HostDriver HastaElInicioDelExamen()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("select ListMenu 2");
            host.Execute("select MisCapacitaciones 0");
            host.Execute("answer Ver Material");
            host.Execute("tap BtnExamen");
            host.Execute("answer De Acuerdo");
            return host;
        }

        /// <summary>To the exam of plan 1, with the selfie and the signature.</summary>
        static HostDriver HastaElExamen()
        {
            var host = HastaElInicioDelExamen();
            host.Execute("photo " + Dispositivo.Foto());
            host.Execute("tap BtnPreview");
            host.Execute("sign FirmaExamen");
            host.Execute("tap BtnIniciarExamen");
            host.Execute("answer De Acuerdo");
            return host;
        }

        /// <summary>
        /// Picks a question, then one of its options, and returns the screen after confirming with
        /// Aceptar; each call posts one answer, which is why three calls leave three respuestas
        /// records.
        /// </summary>
        static string Responder(HostDriver host, int pregunta, int opcion)
        {
            host.Execute("select CollPreguntas " + pregunta);
            host.Execute("select CollOpciones " + opcion);
            return host.Execute("answer Aceptar");
        }

        [Fact]
        public void AsignarPlanDelCatalogo_PasaAMisCapacitaciones()
        {
            var host = Dispositivo.ConductorEnHome();
            Assert.Contains("PlanCapacitacion[0]: <img truck.png> | Transporte de carga pesada", host.Execute("select ListMenu 2"));
            host.Execute("select PlanCapacitacion 0");
            host.Execute("answer Seleccionar Capacitación");
            Assert.Contains("Capacitación Agregada a su plan de estudio.", host.Execute("answer Aceptar"));

            // Assigning moves the plan: it becomes index 1 of MisCapacitaciones, after the plan
            // the driver already had, it leaves index 0 of the catalog, and the portal holds it as
            // IdPlan 2 for driver 101.
            var pantalla = host.Execute("answer Cerrar");
            Assert.Contains("MisCapacitaciones[1]: <img truck.png> | Transporte de carga pesada", pantalla);
            Assert.DoesNotContain("PlanCapacitacion[0]: <img truck.png>", pantalla);
            Assert.Contains("2 de 3 capacitaciones seleccionadas", pantalla);
            Assert.Contains(Dispositivo.Portal.Where("misPlanes", "IdProveedorPersonal", 101), p => (int)p["IdPlan"] == 2);
        }

        [Fact]
        public void Material_DocumentoEnElVisor_ItemSinVideoAvisa()
        {
            var host = Dispositivo.ConductorEnHome();
            host.Execute("select ListMenu 2");
            host.Execute("select MisCapacitaciones 0");
            host.Execute("answer Ver Material");
            host.Execute("select MaterialCapacitacion 0");
            var visor = host.Execute("answer Revisar Material");
            // The document's address is URL-encoded and wrapped in the Google Docs viewer's
            // embedded address, and the material list is off screen while the viewer shows.
            Assert.Contains("[web: https://docs.google.com/gview?embedded=true&url=https%3A%2F%2Fdocs.roadsafety.example%2Fmanejo-defensivo.pdf]", visor);
            Assert.DoesNotContain("MaterialCapacitacion[0]", visor);

            Assert.Contains("MaterialCapacitacion[1]", host.Execute("back"));
            host.Execute("select MaterialCapacitacion 1");
            Assert.Contains("Este material no tiene video disponible.", host.Execute("answer Ver Video"));
        }

        [Fact]
        public void InicioDeExamen_SinFotoAvisa_ConFotoYFirmaRegistraElIntento()
        {
            var host = HastaElInicioDelExamen();
            Assert.Contains("No realizo captura", host.Execute("tap BtnPreview"));
            // Without a photo the preview refuses, and after the message is closed the start
            // button is still not offered.
            Assert.DoesNotContain("(BtnIniciarExamen)", host.Execute("answer Cerrar"));

            host.Execute("photo " + Dispositivo.Foto());
            host.Execute("tap BtnPreview");
            var foto = UiThread.Current.Invoke(() => (StreamImageSource)host.Find<Image>("imgPhoto").Source);
            // Assert.Equal compares the arrays by length and content, so reading ten bytes matches
            // only while the test photo file is at most ten bytes long.
            Assert.Equal(System.IO.File.ReadAllBytes(Dispositivo.Foto()), new System.IO.BinaryReader(foto.Stream()).ReadBytes(10));
            host.Execute("sign FirmaExamen");
            host.Execute("tap BtnIniciarExamen");
            Assert.Contains("== Examen de Plan de Capacitacion ==", host.Execute("answer De Acuerdo"));
            // Starting the exam posts exactly one attempt, holding the plan, the driver, the photo
            // bytes as taken and the signature image; the signature is checked only by its first
            // four bytes.
            var intento = Dispositivo.Portal["examenes"].Single();
            Assert.Equal(1, (int)intento["IdPlan"]);
            Assert.Equal(101, (int)intento["IdProveedorPersonal"]);
            Assert.Equal(System.IO.File.ReadAllBytes(Dispositivo.Foto()), (byte[])intento["Foto"]);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, ((byte[])intento["FirmaRealizada"]).Take(4));
        }

        [Fact]
        public void Examen_Aprobado_RegistraElResultadoYLaCapacitacionQuedaAprobada()
        {
            var host = HastaElExamen();
            // An answered question is shown disabled with its points, and the first option of
            // question 0 is worth 4.
            Assert.Contains("CollPreguntas[0]: ¿Qué distancia mínima debe mantener con el vehículo de adelante? | Valor: | 4 pts (disabled)", Responder(host, 0, 0));
            Responder(host, 1, 0);
            var resultado = Responder(host, 2, 1);
            // The answers 0/0, 1/0 and 2/1 total 7 and pass, while Examen_BajoSiete_Reprobado's
            // 0/1, 1/0 and 2/0 total 6 and fail, so these two tests put the pass mark at 7.
            Assert.Contains("7 pts (LblResultadoFinal)", resultado);
            Assert.Contains("APROBADO (LblEstadoFinal)", resultado);
            Assert.Equal(3, Dispositivo.Portal["respuestas"].Count);

            host.Execute("tap BtnFinalizarExamen");
            Assert.Contains("== Home ==", host.Execute("answer Aceptar"));
            // Finalizing posts exactly one result. The plan list then counts that plan as
            // approved, and its material dialog reports the grade.
            var registro = Dispositivo.Portal["resultados"].Single();
            Assert.Equal("APROBADO", (string)registro["Estado"]);
            Assert.Contains("1 de 1 capacitaciones aprobadas", host.Execute("select ListMenu 2"));
            host.Execute("select MisCapacitaciones 0");
            Assert.Contains("aprobó el examen con una nota de 7 puntos", host.Execute("answer Ver Material"));
        }

        [Fact]
        public void Examen_BajoSiete_Reprobado()
        {
            var host = HastaElExamen();
            Responder(host, 0, 1);
            Responder(host, 1, 0);
            var resultado = Responder(host, 2, 0);
            Assert.Contains("6 pts (LblResultadoFinal)", resultado);
            Assert.Contains("REPROBADO (LblEstadoFinal)", resultado);

            // When closing the exam fails through Dispositivo.SinPortal, the message shows and no
            // completion follows. The retry leaves a single REPROBADO record, so the failed
            // attempt stored nothing.
            Assert.Contains("No se pudo registrar el cierre del examen", Dispositivo.SinPortal(host, "tap BtnFinalizarExamen"));
            Assert.DoesNotContain("Examen Completado", host.Execute("answer Aceptar"));
            host.Execute("tap BtnFinalizarExamen");
            Assert.Contains("== Home ==", host.Execute("answer Aceptar"));
            Assert.Equal("REPROBADO", (string)Dispositivo.Portal["resultados"].Single()["Estado"]);
        }
    }
}
