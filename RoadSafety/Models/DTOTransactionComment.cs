/*
 * A comment linked to row IdTran of the table named in Tabla, with entry audit and status, plus an
 * optional FechaExamen text and IdPlanCapacitacion.
 */
using System;

namespace RoadSafety.Models
{
    public class DTOTransactionComment
    {
        public int IdTransactionComment { get; set; }
        public Nullable<int> IdTran { get; set; }
        public string Tabla { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public string Estado { get; set; }
        public string Comentario { get; set; }

        public string FechaExamen { get; set; }
        public Nullable<int> IdPlanCapacitacion { get; set; }
    }
}
