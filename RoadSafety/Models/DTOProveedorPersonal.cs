/*
 * Data object for a ProveedorPersonal, with identity, position, blood type, photo path, status,
 * audit fields, provider name and email. The local ProveedorPersonal table stores only some of
 * these fields.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOProveedorPersonal
    {
        public int IdProveedorPersonal { get; set; }
        public Nullable<int> IdProveedor { get; set; }
        public string Identificacion { get; set; }
        public string Apellidos { get; set; }
        public string Nombres { get; set; }
        public string NombreCompleto { get; set; }
        public string Cargo { get; set; }
        /// <summary>
        /// There is no matching column in the local ProveedorPersonal row, so this value is not
        /// kept there.
        /// </summary>
        public string TipoSangre { get; set; }
        public string RutaFoto { get; set; }
        public string Estado { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public Nullable<DateTime> FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }

        public string FechaIngresoConsulta { get; set; }
        public string Comentario { get; set; }
        public string Proveedor { get; set; }
        /// <summary>
        /// The local row names this ProximaFechaInduccion, so copying by property name will miss it
        /// unless it is mapped by hand.
        /// </summary>
        public string FechaProximaInduccion { get; set; }
        public string Email { get; set; }
    }
}
