/*
 * Carries one plate's telemetry result, which the Telemetria page shows.
 */
namespace RoadSafety.Models
{
    public class DTOTelemetria
    {
        public string Placa { get; set; }
        public int AculMesExcesoVelocidad { get; set; }
        public string Proveedor { get; set; }
    }
}
