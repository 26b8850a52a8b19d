/*
 * Wraps one HttpClient to call the web API. Each method formats an endpoint from
 * Constants.RouteUrl or Constants.RouteUrl2, sends a GET, POST, PUT or PATCH, and then either
 * deserializes the JSON body with Newtonsoft.Json or reduces the outcome to an int. List reads
 * first reset their public list member to an empty list and then replace it with the deserialized
 * result, so the member holds the latest fetch and stays empty after a failed one. Write methods
 * return 1 for a success status and 0 otherwise. GetSession and GetConductor rethrow exceptions
 * after logging, while every other method logs them and returns its default value.
 */
using Newtonsoft.Json;
using RoadSafety.Comun;
using RoadSafety.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;


namespace RoadSafety.Services
{
	public class RestService : IRestService
	{
		/// <summary>
		/// Unlike the members below, this is a plain public field. GetConductorBtacora resets and
		/// fills it just as the other reads fill their properties.
		/// </summary>
		public List<DTOBitacoraProveedorPersonal> ListProveedorBitacora;
		/// <summary>
		/// Created once in the constructor and reused by every request of this instance, so all
		/// calls share its connections and settings.
		/// </summary>
		HttpClient _client;
		/// <summary>
		/// Filled by GetSession and replaced on each call.
		/// </summary>
		public List<DTOUsuarios> ListSessionAdmin { get; set; }
		/// <summary>
		/// Filled by GetConductor and replaced on each call.
		/// </summary>
		public List<DTOProveedorPersonal> ListSession { get; set; }
		public List<DTORoadGeocerca> ListGeocercas { get; set; }
		public List<DTORoadGeocercaWarningLocator> ListGeocercaWarningLocator { get; set; }
		public List<DTOAmonestacionProveedorPersonal> ListProveedorAmonestaciones { get; set; }
		public List<DTORoadComunicadosGeneral> ListComunicadosGenerales { get; set; }
		public List<DTOCapacitaciones> ListCapacitaciones { get; set; }
		public List<DTOMisCapacitaciones> ListMisCapacitaciones { get; set; }
		public List<DTOPlanCapacitacionMaterial> ListCapacitacionesMaterial { get; set; }
		public List<DTOPregunta> ListPreguntas { get; set; }
		public List<DTORespuesta> ListPreguntasOpciones { get; set; }

		public RestService()
		{
			_client = new HttpClient(new HttpClientHandler());
		}

		public async Task<List<DTOUsuarios>> GetSession(string Login, string Pwd)
		{
			ListSessionAdmin = new List<DTOUsuarios>();
			// Login and password are escaped with Uri.EscapeDataString before they fill the two
			// placeholders after the route. For example, a login of a/b becomes a%2Fb and stays
			// one value instead of adding a path segment.
			var uri = new Uri(string.Format(Constants.RouteUrl2, "Credenciales", Uri.EscapeDataString(Login), Uri.EscapeDataString(Pwd)));
			try
			{
				var response = await _client.GetAsync(uri);
				// A non-success status leaves the empty list set above, so a rejected login reads
				// as zero users rather than as an exception.
				if (response.IsSuccessStatusCode)
				{
					ListSessionAdmin = JsonConvert.DeserializeObject<List<DTOUsuarios>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
				// Rethrown after logging, so network and JSON failures reach the caller instead of
				// turning into an empty list.
				throw;
			}

			return ListSessionAdmin;
		}

		public async Task<List<DTOProveedorPersonal>> GetConductor(string dni)
		{
			ListSession = new List<DTOProveedorPersonal>();
			// dni is inserted without escaping, so it must already be valid as part of a URL.
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Conductor", dni));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListSession = JsonConvert.DeserializeObject<List<DTOProveedorPersonal>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
				throw;
			}

			return ListSession;
		}

		public async Task<int> UpdateConductorEmail(string dni, string email)
		{
			int Grabado = 0;
			// RouteUrl2 receives the route, the literal text updates and the dni for its
			// placeholders.
			var uri = new Uri(string.Format(Constants.RouteUrl2, "Contratista/Personal", "updates", dni));
			try
			{
				// The anonymous object serializes to a body holding only an Email member, so the
				// PATCH carries nothing else.
				var item = new { Email = email };
				var serialized = JsonConvert.SerializeObject(item);
				// The request is built by hand with a PATCH method. The using block disposes it
				// once SendAsync has completed.
				using (var request = new HttpRequestMessage(new HttpMethod("PATCH"), uri))
				{
					request.Content = new StringContent(serialized, Encoding.UTF8, "application/json");
					var response = await _client.SendAsync(request);
					if (response.IsSuccessStatusCode)
					{
						Grabado = 1;
					}
				}
			}

			catch (Exception ex)
			{
				// Failures are swallowed here, so a caller sees 0 for both a rejected status and
				// an exception.
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		public async Task<List<DTORoadGeocerca>> GetGeocercas()
		{
			ListGeocercas = new List<DTORoadGeocerca>();
			// string.Empty fills the argument slot because this route takes no parameter.
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Geocercas", string.Empty));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					// If the body is the JSON literal null, DeserializeObject returns null and the
					// property becomes null, so callers should test for null as well as for empty.
					// The same holds for every list read below.
					ListGeocercas = JsonConvert.DeserializeObject<List<DTORoadGeocerca>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				// After a failure the method returns the empty list created before the try.
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListGeocercas;
		}

		public async Task<List<DTORoadGeocercaWarningLocator>> GetRoadGeocercaWarningLocator(int IdRoadViajeControl)
		{
			ListGeocercaWarningLocator = new List<DTORoadGeocercaWarningLocator>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/GeocercaWarning", IdRoadViajeControl));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListGeocercaWarningLocator = JsonConvert.DeserializeObject<List<DTORoadGeocercaWarningLocator>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListGeocercaWarningLocator;
		}

		public async Task<List<DTOAmonestacionProveedorPersonal>> GetConductorAmonestaciones(int IdPersonal)
		{
			ListProveedorAmonestaciones = new List<DTOAmonestacionProveedorPersonal>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/ConductorAmonestaciones", IdPersonal));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListProveedorAmonestaciones = JsonConvert.DeserializeObject<List<DTOAmonestacionProveedorPersonal>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListProveedorAmonestaciones;
		}

		public async Task<List<DTOBitacoraProveedorPersonal>> GetConductorBtacora(string dni)
		{
			ListProveedorBitacora = new List<DTOBitacoraProveedorPersonal>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/BitacoraConductor", dni));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListProveedorBitacora = JsonConvert.DeserializeObject<List<DTOBitacoraProveedorPersonal>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListProveedorBitacora;
		}

		public async Task<List<DTORoadComunicadosGeneral>> GetComunicadosGenerals()
		{
			ListComunicadosGenerales = new List<DTORoadComunicadosGeneral>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/ComunicadosGeneral", string.Empty));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListComunicadosGenerales = JsonConvert.DeserializeObject<List<DTORoadComunicadosGeneral>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListComunicadosGenerales;
		}

		public async Task<List<DTOCapacitaciones>> GetCapacitaciones()
		{
			ListCapacitaciones = new List<DTOCapacitaciones>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PlanCapacitacion", string.Empty));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListCapacitaciones = JsonConvert.DeserializeObject<List<DTOCapacitaciones>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListCapacitaciones;
		}

		public async Task<List<DTOMisCapacitaciones>> GetMisCapacitaciones(int IdProveedorPersonal)
		{
			ListMisCapacitaciones = new List<DTOMisCapacitaciones>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/ConductorPlanCapacitacion", IdProveedorPersonal));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListMisCapacitaciones = JsonConvert.DeserializeObject<List<DTOMisCapacitaciones>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListMisCapacitaciones;
		}

		public async Task<List<DTOPlanCapacitacionMaterial>> GetCapacitacionesMaterial(int IdPlan)
		{
			ListCapacitacionesMaterial = new List<DTOPlanCapacitacionMaterial>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PlanCapacitacionMaterial", IdPlan));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListCapacitacionesMaterial = JsonConvert.DeserializeObject<List<DTOPlanCapacitacionMaterial>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListCapacitacionesMaterial;
		}

		public async Task<List<DTOPregunta>> GetPreguntas(int IdPlan)
		{
			ListPreguntas = new List<DTOPregunta>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Training/Preguntas", IdPlan));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListPreguntas = JsonConvert.DeserializeObject<List<DTOPregunta>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListPreguntas;
		}

		public async Task<List<DTORespuesta>> GetPreguntasOpciones(int IdPreguntaPlan)
		{
			ListPreguntasOpciones = new List<DTORespuesta>();
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Training/PreguntasOpciones", IdPreguntaPlan));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					ListPreguntasOpciones = JsonConvert.DeserializeObject<List<DTORespuesta>>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return ListPreguntasOpciones;
		}

		/// <summary>
		/// Returns the number the server sends back as the body, not a 1/0 flag. A non-success
		/// status keeps sequence at "0", so the result is 0.
		/// </summary>
		public async Task<int> PostSequence(DTORoadViajeControl item)
		{
			int Grabado = 0;
			string sequence = "0";
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PostSequence", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					sequence = await response.Content.ReadAsStringAsync();
				}

				// int.Parse expects a bare integer body: 42 gives 42, while an empty or quoted
				// body throws FormatException, which the catch below turns into 0.
				return Grabado = int.Parse(sequence);
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			// Reached only after an exception, because the try returns on every other path. The
			// later post methods use the same layout.
			return Grabado;
		}

		/// <summary>
		/// Same pattern as the later posts: the item goes out as UTF-8 JSON and only the status
		/// code is checked, while the response body is ignored.
		/// </summary>
		public async Task<int> TransactionLocator(DTORoadTransactionLocator item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PostTransactionLocator", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		public async Task<int> TransactionViajes(DTORoadTransactionViajes item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PostTransactionViajes", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		/// <summary>
		/// isNewItem chooses the verb for the same URI: true sends POST and false sends PUT.
		/// </summary>
		public async Task<int> RegistroAmonestacion(DTOAmonestacionPersonalApp item, bool isNewItem)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Restriccion/AmonestacionApp", string.Empty));
			try
			{
				var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");

				// Starts as null so both branches can assign it. One branch always runs, so the
				// status check below never sees null.
				HttpResponseMessage response = null;
				if (isNewItem)
				{
					response = await _client.PostAsync(uri, content);
				}
				else
				{
					response = await _client.PutAsync(uri, content);
				}

				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}

				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return Grabado;
		}

		public async Task<int> TransactionLogDevice(DTORoadLogSession item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PostDeviceLog", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		public async Task<int> TransactionPlanCapacitacion(DTOTransactionComment item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PostTranPlanCapacitacion", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		public async Task<int> PostTraining(DTOTransactionTraining item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PlanCapacitacion/Training", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		public async Task<int> PostRespuesta(DTOTransactionRespuesta item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Training/Respuesta", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		/// <summary>
		/// Posts a completion record of the same type that GetTrainingFinish later reads back for a
		/// plan and a person.
		/// </summary>
		public async Task<int> PostTrainingFinish(DTOTrainingFinish item)
		{
			int Grabado = 0;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/PlanCapacitacion/TrainingFinish", string.Empty));
			try
			{
				StringContent content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
				var response = await _client.PostAsync(uri, content);
				if (response.IsSuccessStatusCode)
				{
					Grabado = 1;
				}
				return Grabado;
			}

			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}
			return Grabado;
		}

		/// <summary>
		/// Returns null, not an empty object, when the status is not a success or the call fails.
		/// Callers must check for null before reading FechaInicio or FechaFin, which also throw on
		/// unset date parts.
		/// </summary>
		public async Task<DTOAgendamiento> GetConductorAgendamiento(int IdProveedorPersonal)
		{
			DTOAgendamiento agendamiento = null;

			var uri = new Uri(string.Format(Constants.RouteUrl, "contratista/ConductorAgendamiento", IdProveedorPersonal));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					agendamiento = JsonConvert.DeserializeObject<DTOAgendamiento>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return agendamiento;
		}

		public async Task<DTOTrainingFinish> GetTrainingFinish(int IdPlan, int IdProveedorPersonal)
		{
			DTOTrainingFinish trainingFinish = null;
			// The two ids fill the placeholders that RouteUrl2 leaves after the route, plan first
			// and person second.
			var uri = new Uri(string.Format(Constants.RouteUrl2, "Road/TrainingFinish", IdPlan, IdProveedorPersonal));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					trainingFinish = JsonConvert.DeserializeObject<DTOTrainingFinish>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return trainingFinish;
		}

		/// <summary>
		/// placa is inserted without escaping. As with the other single-object reads, the result is
		/// null unless a success body was deserialized.
		/// </summary>
		public async Task<DTOTelemetria> GetTelemetria(string placa)
		{
			DTOTelemetria telemetria = null;
			var uri = new Uri(string.Format(Constants.RouteUrl, "Road/Telemetria", placa));
			try
			{
				var response = await _client.GetAsync(uri);
				if (response.IsSuccessStatusCode)
				{
					telemetria = JsonConvert.DeserializeObject<DTOTelemetria>(await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(@"error al leer  ", ex.Message);
			}

			return telemetria;
		}
	}
}
