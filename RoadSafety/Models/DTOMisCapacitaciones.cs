/*
 * Data object pairing a ProveedorPersonal with an assigned plan, together with its status, comment
 * and icon.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOMisCapacitaciones
    {
        public int IdPlanCapacitacionPersonal { get; set; }
        public string Proveedor { get; set; }
        public Nullable<int> IdProveedorPersonal { get; set; }
        public string NombreCompleto { get; set; }
        public string Indentificacion { get; set; }
        public Nullable<int> IdPlan { get; set; }
        public string PlanAsignado { get; set; }
        public string Comentario { get; set; }
        /// <summary>
        /// FechaExamen is text, while FechaRegistro is a nullable DateTime.
        /// </summary>
        public string FechaExamen { get; set; }
        public string Estado { get; set; }
        public Nullable<DateTime> FechaRegistro { get; set; }
        public string Icono { get; set; }
    }
}
