/*
 * Carries a warning record that RestService.RegistroAmonestacion serializes to JSON and sends by
 * POST or PUT. Almost every value field is nullable, so unset ones serialize as null rather than
 * as 0 or DateTime.MinValue.
 */
using System;

namespace RoadSafety.Models
{
	public class DTOAmonestacionPersonalApp
	{
		public int IdAmonestacionProveedorApp { get; set; }
		public int? IdProveedorPersonal { get; set; }
		public string Comentario { get; set; }
		public string Estado { get; set; }
		public DateTime? FechaIngreso { get; set; }
		public string UsuarioIngreso { get; set; }
		public DateTime? FechaModificacion { get; set; }
		public string UsuarioModificacion { get; set; }
		public string FechaIngresoConsulta { get; set; }
		public DateTime? FechaAmonestacion { get; set; }
		public string FechaAmonestacionConsulta { get; set; }
		public int? AnioAmonestacion { get; set; }
		public int? MesAmonestacion { get; set; }
		public int? DiaAmonestacion { get; set; }
		public int? DiasBloqueo { get; set; }
		public DateTime? FechaBloqueoHasta { get; set; }
		public string FechaBloqueoHastaConsulta { get; set; }

		/// <summary>
		/// Newtonsoft.Json writes a byte array as a base64 string in the JSON body.
		/// </summary>
		public byte[] Foto1 { get; set; }
	}
}
