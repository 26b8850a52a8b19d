/*
 * Declares the app's asynchronous operations over its DTO models. Lookups are keyed by a dni
 * string, numeric ids, a login and password, or a placa string, and return either lists or single
 * DTOs. Most writes take one DTO item and return an int. Every member returns a Task, so callers
 * await each result.
 */
using Newtonsoft.Json;
using RoadSafety.Models;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RoadSafety.Services
{
	public interface IRestService
	{
		Task<List<DTOProveedorPersonal>> GetConductor(string dni);
		/// <summary>
		/// Unlike the other writes, this takes two strings instead of a DTO; it still returns an
		/// int.
		/// </summary>
		Task<int> UpdateConductorEmail(string dni, string email);
		Task<List<DTORoadGeocerca>> GetGeocercas();
		Task<int> PostSequence(DTORoadViajeControl item);
		Task<int> TransactionLocator(DTORoadTransactionLocator item);
		Task<int> TransactionViajes(DTORoadTransactionViajes item);
		Task<List<DTORoadGeocercaWarningLocator>> GetRoadGeocercaWarningLocator(int IdRoadViajeControl);
		Task<List<DTOAmonestacionProveedorPersonal>> GetConductorAmonestaciones(int IdPersonal);
		Task<List<DTOBitacoraProveedorPersonal>> GetConductorBtacora(string dni);

		Task<List<DTORoadComunicadosGeneral>> GetComunicadosGenerals();
		Task<int> RegistroAmonestacion(DTOAmonestacionPersonalApp item, bool isNewItem);

		Task<int> TransactionPlanCapacitacion(DTOTransactionComment item);
		Task<int> TransactionLogDevice(DTORoadLogSession item);
		/// <summary>
		/// The login and password are passed as plain strings, and the result is a list, which may
		/// be empty.
		/// </summary>
		Task<List<DTOUsuarios>> GetSession(string Login, string Pwd);
		Task<List<DTOCapacitaciones>> GetCapacitaciones();
		Task<List<DTOMisCapacitaciones>> GetMisCapacitaciones(int IdProveedorPersonal);
		Task<List<DTOPlanCapacitacionMaterial>> GetCapacitacionesMaterial(int IdPlan);
		Task<int> PostTraining(DTOTransactionTraining item);
		Task<List<DTOPregunta>> GetPreguntas(int IdPlan);
		Task<List<DTORespuesta>> GetPreguntasOpciones(int IdPreguntaPlan);
		Task<int> PostRespuesta(DTOTransactionRespuesta item);
		Task<int> PostTrainingFinish(DTOTrainingFinish item);
		/// <summary>
		/// This lookup and the next two return a single DTO rather than a list.
		/// </summary>
		Task<DTOTrainingFinish> GetTrainingFinish(int IdPlan, int IdProveedorPersonal);
		Task<DTOAgendamiento> GetConductorAgendamiento(int IdProveedorPersonal);
		Task<DTOTelemetria> GetTelemetria(string placa);
	}
}
