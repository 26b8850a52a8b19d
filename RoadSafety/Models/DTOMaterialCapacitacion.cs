/*
 * Holds one material entry of a plan: a document path, a video path, the planilla year and month,
 * and audit fields.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOMaterialCapacitacion
    {
        public int IdPlanCapacitacionMaterial { get; set; }
        public Nullable<int> IdPlan { get; set; }
        public string RutaDocumento { get; set; }
        public string RutaVideo { get; set; }
        /// <summary>
        /// The numbers and their text forms (AnioPlanillaConsulta, MesPlanillaConsulta) are
        /// separate, and nothing derives one from the other.
        /// </summary>
        public Nullable<int> AnioPlanilla { get; set; }
        public Nullable<int> MesPlanilla { get; set; }
        public string Estado { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public Nullable<DateTime> FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string AnioPlanillaConsulta { get; set; }
        public string MesPlanillaConsulta { get; set; }

        /// <summary>
        /// Plain strings, with no format enforced here.
        /// </summary>
        public string Comentario { get; set; }
        public string HoraRegistro { get; set; }
    }
}
