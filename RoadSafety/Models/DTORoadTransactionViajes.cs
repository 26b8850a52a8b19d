/*
 * A status entry for a trip control id, recording who entered it and when, both as a DateTime and
 * as text.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadTransactionViajes
    {
        public int IdRoadTransactionViajes { get; set; }
        public Nullable<int> IdRoadViajeControl { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string Estado { get; set; }
    }
}
