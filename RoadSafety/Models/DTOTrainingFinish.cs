/*
 * Result of a finished plan for one ProveedorPersonal; the ids, FechaFinalizado and Resultado are
 * non-nullable, so unset values default to 0 or DateTime.MinValue.
 */
using System;

namespace RoadSafety.Models
{
    public class DTOTrainingFinish
    {
        public int IdTransactionTraining { get; set; }
        public int IdPlan { get; set; }
        public int IdProveedorPersonal { get; set; }
        public string Identificacion { get; set; }
        public string Nombres { get; set; }
        public string Proveedor { get; set; }
        public DateTime FechaFinalizado { get; set; }
        public int Resultado { get; set; }
        public string Estado { get; set; }
    }
}
