/*
 * Data object for one bitacora record of a ProveedorPersonal, pairing an entry id
 * (IdRegistroIngreso) with the exit key IdRegistroSalida. Entry and exit times are each carried as
 * separate year, month, day, hour and minute numbers plus preformatted text, and only the exit
 * also has a DateTime. No member is computed, so whoever fills this object must keep all the forms
 * consistent.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOBitacoraProveedorPersonal
    {
        public int IdRegistroSalida { get; set; }
        public Nullable<int> IdRegistroIngreso { get; set; }
        public string Identificacion { get; set; }
        public string Nombres { get; set; }
        public string Cargo { get; set; }
        public string Empresa { get; set; }
        /// <summary>
        /// Each part is nullable on its own, so a partial set, such as year and month without a
        /// day, is not rejected here.
        /// </summary>
        public Nullable<int> AnioIngreso { get; set; }
        public Nullable<int> MesIngreso { get; set; }
        public Nullable<int> DiaIngreso { get; set; }
        public Nullable<int> HoraIngreso { get; set; }
        public Nullable<int> MinutoIngreso { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string HoraIngresoConsulta { get; set; }
        public Nullable<int> AnioSalida { get; set; }
        public Nullable<int> MesSalida { get; set; }
        public Nullable<int> DiaSalida { get; set; }
        public Nullable<int> HoraSalida { get; set; }
        public Nullable<int> MinutoSalida { get; set; }
        public string FechaSalidaConsulta { get; set; }
        public string HoraSalidaConsulta { get; set; }
        /// <summary>
        /// The only full DateTime in the type; it is not derived from the split exit fields above.
        /// </summary>
        public Nullable<DateTime> FechaSalida { get; set; }
        public string UsuarioSalida { get; set; }

        public Nullable<DateTime> FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public Nullable<int> IdProveedor { get; set; }
        public Nullable<int> IdProveedorPersonal { get; set; }
        public string Estado { get; set; }


        public string Planta { get; set; }
        public string Producto { get; set; }
        /// <summary>
        /// Vehicle and destination details recorded at exit, all kept as free text.
        /// </summary>
        public string PlacaSalida { get; set; }
        public string ArrastreSalida { get; set; }
        public string NumTransporteSalida { get; set; }
        public string CodPlantaDestinoSalida { get; set; }
        public string PlantaDestinoSalida { get; set; }
        public string TipoVehiculoSalida { get; set; }
        public string TipoArrastreSalida { get; set; }
        public string Justificacion { get; set; }
        public string Cambio { get; set; }
    }
}
