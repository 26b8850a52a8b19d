/*
 * Plain data object for an amonestacion record tied to a ProveedorPersonal. It carries audit
 * fields, the amonestacion date in several forms, and an optional photo given either as bytes or
 * as a path.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOAmonestacionProveedorPersonal
    {
        public int IdAmonestacionProveedorPersonal { get; set; }
        public Nullable<int> IdProveedorPersonal { get; set; }
        public string Comentario { get; set; }
        public string Estado { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public Nullable<DateTime> FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }


        /// <summary>
        /// A text copy of the entry date; nothing here keeps it in step with FechaIngreso.
        /// </summary>
        public string FechaIngresoConsulta { get; set; }
        public Nullable<DateTime> FechaAmonestacion { get; set; }
        public string FechaAmonestacionConsulta { get; set; }
        /// <summary>
        /// The year, month and day are separate nullable numbers kept beside FechaAmonestacion;
        /// none of them is derived from the others.
        /// </summary>
        public Nullable<int> AnioAmonestacion { get; set; }
        public Nullable<int> MesAmonestacion { get; set; }
        public Nullable<int> DiaAmonestacion { get; set; }
        /// <summary>
        /// Holds raw image bytes, while RutaFoto1 holds a path separately, so either one may be
        /// empty.
        /// </summary>
        public byte[] Foto1 { get; set; }
        public Nullable<int> IdAmonestacionProveedorApp { get; set; }
        public Nullable<int> TipoFoto { get; set; }
        public string RutaFoto1 { get; set; }
    }
}
