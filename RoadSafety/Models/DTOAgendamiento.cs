/*
 * Holds one scheduling record for a contractor's staff member, in the shape returned by
 * RestService.GetConductorAgendamiento. The start and end of the entry window are stored as
 * separate year, month and day integers, with matching string fields alongside them. FechaInicio
 * and FechaFin rebuild a DateTime from those parts on every read.
 */
using System;

namespace RoadSafety.Models
{
	public class DTOAgendamiento
	{
		public int IdIngresoDiasPersonalContratista { get; set; }
		public int IdProveedor { get; set; }
		public int IdProveedorPersonal { get; set; }
		public int AnioInicioIngreso { get; set; }
		public int MesInicioIngreso { get; set; }
		public int DiaInicioIngreso { get; set; }
		public int AnioFinIngreso { get; set; }
		public int MesFinIngreso { get; set; }
		public int DiaFinIngreso { get; set; }
		public string Estado { get; set; }
		public DateTime FechaIngreso { get; set; }
		public string UsuarioIngreso { get; set; }
		public DateTime FechaModificacion { get; set; }
		public string UsuarioModificacion { get; set; }

		public string FechaIngresoConsulta { get; set; }
		public string AnioInicioIngresoConsulta { get; set; }
		public string MesInicioIngresoConsulta { get; set; }
		public string DiaInicioIngresoConsulta { get; set; }
		public string AnioFinIngresoConsulta { get; set; }
		public string MesFinIngresoConsulta { get; set; }
		public string DiaFinIngresoConsulta { get; set; }
		public string Comentario { get; set; }
		public string CodPlanta { get; set; }
		public string Planta { get; set; }
		/// <summary>
		/// Read-only alias that returns whatever Planta holds. It has no setter, so JSON
		/// deserialization never fills it directly.
		/// </summary>
		public string PlantaCentroDistribucion { get { return Planta; } }
		public string NumTicket { get; set; }

		public DateTime FechaInicio
		{
			get
			{
				// new DateTime throws ArgumentOutOfRangeException on invalid parts. For example,
				// an object whose fields were never set has year 0, month 0 and day 0, so reading
				// FechaInicio throws; FechaFin behaves the same way.
				return new DateTime(AnioInicioIngreso, MesInicioIngreso, DiaInicioIngreso);
			}
		}

		public DateTime FechaFin
		{
			get
			{
				return new DateTime(AnioFinIngreso, MesFinIngreso, DiaFinIngreso);
			}
		}

	}
}
