/*
 * Data object for a trip control: the driver's identification and name, the destination route, the
 * status and entry audit fields.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadViajeControl
    {
        public int IdRoadViajeControl { get; set; }
        public string IdentificacionConductor { get; set; }
        public string Conductor { get; set; }
        public string RutaDestino { get; set; }
        /// <summary>
        /// The entry time is split into year, month, day, hour and minute numbers beside the full
        /// FechaIngreso, and nothing keeps them in step.
        /// </summary>
        public Nullable<int> AnioIngreso { get; set; }
        public Nullable<int> MesIngreso { get; set; }
        public Nullable<int> DiaIngreso { get; set; }
        public Nullable<int> HoraIngreso { get; set; }
        public Nullable<int> MinIngreso { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string Estado { get; set; }
    }
}
