/*
 * Data object for a general comunicado text with status and audit fields; FechaIngresoConsulta is
 * a text copy of the date that nothing here keeps in step with FechaIngreso.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadComunicadosGeneral
    {
        public int IdRoadComunicadosGeneral { get; set; }
        public string Comunicado { get; set; }
        public string Estado { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public Nullable<DateTime> FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }

        public string FechaIngresoConsulta { get; set; }
    }
}
