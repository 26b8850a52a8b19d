/*
 * Calls the services layer directly with the portal routes pointed at a closed port. The driver
 * and admin sign-in calls throw HttpRequestException, while the schedule, trip and email calls
 * return null or 0 instead.
 */
using System.Net.Http;
using System.Threading.Tasks;
using RoadSafety.Models;
using RoadSafety.Services;
using Xunit;

namespace RoadSafety.Tests
{
    public class PortalTests
    {
        [Fact]
        public async Task PortalInaccesible_ElIngresoFalla_LasDemasConsultasDevuelvenVacio()
        {
            // Iniciar resets the portal and the local data, and the routes are restored when the
            // using block ends.
            Dispositivo.Iniciar();
            using (Dispositivo.SinPortal())
            {
                var manager = new ServicesManager(new RestService());
                await Assert.ThrowsAsync<HttpRequestException>(() => manager.GetConductor(Dispositivo.Conductor));
                await Assert.ThrowsAsync<HttpRequestException>(() => manager.GetSession("admin", "Safety2026"));
                Assert.Null(await manager.GetConductorAgendamiento(101));
                Assert.Equal(0, await manager.PostSequence(new DTORoadViajeControl()));
                Assert.Equal(0, await manager.UpdateConductorEmail(Dispositivo.Conductor, "a@b.example"));
            }
        }
    }
}
