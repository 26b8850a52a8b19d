/*
 * Thin facade over IRestService: each method forwards its arguments unchanged to the injected
 * service and hands back that service's task, adding no caching, retries or error handling.
 * Results and failure behavior are exactly those of the implementation passed to the constructor,
 * such as RestService.
 */
using RoadSafety.Comun;
using RoadSafety.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RoadSafety.Services
{
	public class ServicesManager
	{
		/// <summary>
		/// Set once by the constructor without a null check, so a null service fails with
		/// NullReferenceException on the first call.
		/// </summary>
		IRestService restService;

		public ServicesManager(IRestService service)
		{
			restService = service;
		}

		/// <summary>
		/// With RestService this is one of the two calls that rethrow, so an unreachable server
		/// surfaces here as an exception rather than as an empty list.
		/// </summary>
		public Task<List<DTOProveedorPersonal>> GetConductor(string dni)
		{
			return restService.GetConductor(dni);
		}

		public Task<int> UpdateConductorEmail(string dni, string email)
		{
			return restService.UpdateConductorEmail(dni, email);
		}

		public Task<List<DTORoadGeocerca>> GetGeocercas()
		{
			return restService.GetGeocercas();
		}

		public Task<List<DTOAmonestacionProveedorPersonal>> GetConductorAmonestaciones(int IdPersonal)
		{
			return restService.GetConductorAmonestaciones(IdPersonal);
		}

		public Task<List<DTOBitacoraProveedorPersonal>> GetConductorBtacora(string dni)
		{
			return restService.GetConductorBtacora(dni);
		}

		public Task<List<DTORoadComunicadosGeneral>> GetComunicadosGenerals()
		{
			return restService.GetComunicadosGenerals();
		}

		public Task<List<DTOCapacitaciones>> GetCapacitaciones()
		{
			return restService.GetCapacitaciones();
		}

		public Task<List<DTOMisCapacitaciones>> GetMisCapacitaciones(int IdProveedorPersonal)
		{
			return restService.GetMisCapacitaciones(IdProveedorPersonal);
		}

		public Task<List<DTOPlanCapacitacionMaterial>> GetCapacitacionesMaterial(int IdPlan)
		{
			return restService.GetCapacitacionesMaterial(IdPlan);
		}

		public Task<List<DTOPregunta>> GetPreguntas(int IdPlan)
		{
			return restService.GetPreguntas(IdPlan);
		}

		public Task<List<DTORespuesta>> GetPreguntasOpciones(int IdPreguntaPlan)
		{
			return restService.GetPreguntasOpciones(IdPreguntaPlan);
		}

		/// <summary>
		/// Async wrappers like this one await and rewrap the service's task, while the plain ones
		/// return it directly. Callers observe the same value and exceptions either way.
		/// </summary>
		public async Task<int> PostSequence(DTORoadViajeControl item)
		{
			return await restService.PostSequence(item);
		}

		public async Task<int> TransactionLocator(DTORoadTransactionLocator item)
		{
			return await restService.TransactionLocator(item);
		}

		public Task<List<DTORoadGeocercaWarningLocator>> GetRoadGeocercaWarningLocator(int IdRoadViajeControl)
		{
			return restService.GetRoadGeocercaWarningLocator(IdRoadViajeControl);
		}

		public async Task<int> TransactionViajes(DTORoadTransactionViajes item)
		{
			return await restService.TransactionViajes(item);
		}

		/// <summary>
		/// isNewItem defaults to false, so a call without it sends PUT through RestService. Pass
		/// true to POST instead.
		/// </summary>
		public async Task<int> RegistroAmonestacion(DTOAmonestacionPersonalApp item, bool isNewItem = false)
		{
			return await restService.RegistroAmonestacion(item, isNewItem);
		}

		public async Task<int> TransactionLogDevice(DTORoadLogSession item)
		{
			return await restService.TransactionLogDevice(item);
		}

		public async Task<int> TransactionPlanCapacitacion(DTOTransactionComment item)
		{
			return await restService.TransactionPlanCapacitacion(item);
		}

		public async Task<int> PostTraining(DTOTransactionTraining item)
		{
			return await restService.PostTraining(item);
		}

		public async Task<int> PostRespuesta(DTOTransactionRespuesta item)
		{
			return await restService.PostRespuesta(item);
		}

		public async Task<int> PostTrainingFinish(DTOTrainingFinish item)
		{
			return await restService.PostTrainingFinish(item);
		}

		/// <summary>
		/// May complete with null when no record could be read, so check the result before using
		/// it.
		/// </summary>
		public Task<DTOTrainingFinish> GetTrainingFinish(int IdPlan, int IdProveedorPersonal)
		{
			return restService.GetTrainingFinish(IdPlan, IdProveedorPersonal);
		}

		/// <summary>
		/// Like GetConductor, this rethrows failures from RestService instead of returning an empty
		/// list.
		/// </summary>
		public Task<List<DTOUsuarios>> GetSession(string Login, string Pwd)
		{
			return restService.GetSession(Login, Pwd);
		}

		/// <summary>
		/// May complete with null when no schedule was returned or the call failed.
		/// </summary>
		public Task<DTOAgendamiento> GetConductorAgendamiento(int IdProveedorPersonal)
		{
			return restService.GetConductorAgendamiento(IdProveedorPersonal);
		}

		public Task<DTOTelemetria> GetTelemetria(string placa)
		{
			return restService.GetTelemetria(placa);
		}
	}
}
