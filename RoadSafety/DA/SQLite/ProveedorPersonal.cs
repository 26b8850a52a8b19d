/*
 * Local SQLite row for a ProveedorPersonal. It has its own auto-increment key, separate from the
 * IdProveedorPersonal value it carries.
 */
using System;
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class ProveedorPersonal
    {
        [PrimaryKey, AutoIncrement]
        public int IdSessionPersonal { get; set; }
        public int IdProveedorPersonal { get; set; }
        public string Identificacion { get; set; }
        public string Apellidos { get; set; }
        public string Nombres { get; set; }
        public string NombreCompleto { get; set; }
        public string Cargo { get; set; }
        public string RutaFoto { get; set; }
        public string Estado { get; set; }

        public Nullable<int> IdProveedor  { get; set; }
        public string Proveedor { get; set; }

        /// <summary>
        /// Stored as text, so no date parsing happens on insert or read.
        /// </summary>
        public string ProximaFechaInduccion { get; set; }
    }
}
