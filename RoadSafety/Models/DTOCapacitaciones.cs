/*
 * Data object describing a capacitacion plan: its title, date range, status, pass threshold,
 * question count and duration.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOCapacitaciones
    {
        public int IdPlan { get; set; }
        public string TituloEncuesta { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so when it is left unset it holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public string Estado { get; set; }
        public int IdUsuario { get; set; }
        public int Diseno { get; set; }
        public bool AceptaRespuesta { get; set; }
        public int NumPreguTomar { get; set; }
        /// <summary>
        /// MinAprobar is a double, and MinAprobarConsulta is its text form; nothing here links the
        /// two.
        /// </summary>
        public double MinAprobar { get; set; }
        public Nullable<int> TiempoDuracion { get; set; }
        public string MinAprobarConsulta { get; set; }
        public string TiempoDuracionConsulta { get; set; }
        public string Usuario { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string Producto { get; set; }
        public string Icono { get; set; }
    }
}
