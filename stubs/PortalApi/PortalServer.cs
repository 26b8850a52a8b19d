// Stand-in for the road-safety portal's REST API (apiportalsafetyv2), which can't be had here. It does the
// portal's work on its own in-memory state, seeded at start from seed.json (or the file --seed names):
// lists filtered by the ids in the address, POSTs that create or change what later GETs return, 404 for
// unknown ids. JSON is read and written with Newtonsoft, property names as in the app's DTOs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalApi
{
    /// <summary>The portal's tables: each a list of JSON records.</summary>
    public sealed class PortalData
    {
        readonly string seed;
        Dictionary<string, List<JObject>> tables;
        public PortalData(string seedJson) { seed = seedJson; Reset(); }

        /// <summary>Back to the seeded state.</summary>
        public void Reset() =>
            tables = JObject.Parse(seed).Properties().ToDictionary(p => p.Name, p => p.Value.Children<JObject>().ToList());

        public List<JObject> this[string table] => tables.TryGetValue(table, out var t) ? t : tables[table] = new List<JObject>();

        public IEnumerable<JObject> Where(string table, string field, object value) =>
            this[table].Where(r => string.Equals((string)r[field], value?.ToString(), StringComparison.OrdinalIgnoreCase));

        public JObject Add(string table, JObject record, string idField)
        {
            lock (this)
            {
                int id = this[table].Select(r => (int?)r[idField] ?? 0).DefaultIfEmpty(0).Max() + 1;
                record[idField] = id;
                this[table].Add(record);
                return record;
            }
        }
    }

    public static class PortalServer
    {
        const string Api = "/apiportalsafetyv2/api/";

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var seed = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var data = new PortalData(File.ReadAllText(seed));
            builder.Services.AddSingleton(data);
            var app = builder.Build();

            IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");
            IResult One(IEnumerable<JObject> rows) => rows.LastOrDefault() is JObject r ? Json(r) : Results.NotFound();
            async Task<JObject> Body(HttpRequest req) => JObject.Parse(await new StreamReader(req.Body).ReadToEndAsync());

            app.MapGet(Api + "Credenciales/{login}/{pwd}", (string login, string pwd) =>
                Json(data["usuarios"].Where(u => (string)u["ciUsuario"] == login && (string)u["txClave"] == pwd)));
            app.MapGet(Api + "Road/Conductor/{dni}", (string dni) => Json(data.Where("conductores", "Identificacion", dni)));
            app.MapMethods(Api + "Contratista/Personal/updates/{dni}", new[] { "PATCH" }, async (string dni, HttpRequest req) =>
            {
                var conductor = data.Where("conductores", "Identificacion", dni).FirstOrDefault();
                if (conductor == null) return Results.NotFound();
                conductor["Email"] = (await Body(req))["Email"];
                return Results.Ok();
            });
            app.MapGet(Api + "Road/Geocercas", () => Json(data["geocercas"]));
            app.MapGet(Api + "Road/GeocercaWarning/{idViaje}", (int idViaje) => Json(data.Where("advertencias", "IdRoadViajeControl", idViaje)));
            app.MapGet(Api + "Road/ConductorAmonestaciones/{id}", (int id) => Json(data.Where("amonestaciones", "IdProveedorPersonal", id)));
            app.MapGet(Api + "Road/BitacoraConductor/{dni}", (string dni) => Json(data.Where("bitacora", "Identificacion", dni)));
            app.MapGet(Api + "Road/ComunicadosGeneral", () => Json(data.Where("comunicados", "Estado", "ACTIVO")));
            app.MapGet(Api + "Road/PlanCapacitacion", () => Json(data["planes"]));
            app.MapGet(Api + "Road/ConductorPlanCapacitacion/{id}", (int id) => Json(data.Where("misPlanes", "IdProveedorPersonal", id)));
            app.MapGet(Api + "Road/PlanCapacitacionMaterial/{idPlan}", (int idPlan) => Json(data.Where("material", "IdPlan", idPlan)));
            app.MapGet(Api + "Road/Training/Preguntas/{idPlan}", (int idPlan) => Json(data.Where("preguntas", "IdPlan", idPlan)));
            app.MapGet(Api + "Road/Training/PreguntasOpciones/{id}", (int id) => Json(data.Where("opciones", "IdPreguntaPlan", id)));
            app.MapGet(Api + "contratista/ConductorAgendamiento/{id}", (int id) => One(data.Where("agendamientos", "IdProveedorPersonal", id)));
            app.MapGet(Api + "Road/TrainingFinish/{idPlan}/{id}", (int idPlan, int id) =>
                One(data.Where("resultados", "IdPlan", idPlan).Where(r => (int)r["IdProveedorPersonal"] == id)));
            app.MapGet(Api + "Road/Telemetria/{placa}", (string placa) => One(data.Where("telemetria", "Placa", placa)));

            app.MapPost(Api + "Road/PostSequence", async (HttpRequest req) =>
                Results.Text(data.Add("viajes", await Body(req), "IdRoadViajeControl")["IdRoadViajeControl"].ToString()));
            app.MapPost(Api + "Road/PostTransactionLocator", async (HttpRequest req) =>
            {
                var lectura = await Body(req);
                var viaje = data.Where("viajes", "IdRoadViajeControl", (int?)lectura["IdRoadViajeControl"]).FirstOrDefault();
                if (viaje == null) return Results.NotFound();
                data.Add("lecturas", lectura, "IdRoadTransactionLocator");
                string nombre = (string)lectura["GeocercaLocator"];
                if (nombre != "Geolocator")
                {
                    var geocerca = data.Where("geocercas", "Goecerca", nombre).FirstOrDefault();
                    if (geocerca == null) return Results.NotFound();
                    data.Add("advertencias", new JObject
                    {
                        ["IdRoadViajeControl"] = lectura["IdRoadViajeControl"],
                        ["GeocercaLocator"] = nombre,
                        ["LatitudLocator"] = lectura["LatitudLocator"],
                        ["LongitudLocator"] = lectura["LongitudLocator"],
                        ["PosicionLocator"] = lectura["PosicionLocator"],
                        ["GeocercaRoute"] = geocerca["Goecerca"],
                        ["LatitudGeocerca"] = geocerca["Latitud"],
                        ["LongitudGeocerca"] = geocerca["Longitud"],
                        ["PosicionGeocerca"] = geocerca["Posicion"],
                        ["FechaIngreso"] = lectura["FechaIngreso"],
                        ["UsuarioIngreso"] = lectura["UsuarioIngreso"],
                        ["FechaIngresoConsulta"] = ((DateTime?)lectura["FechaIngreso"])?.ToString("dd/MM/yyyy HH:mm"),
                        ["Estado"] = lectura["Estado"]
                    }, "IdRoadGeocercaWarningLocator");
                }
                return Results.Ok();
            });
            app.MapPost(Api + "Road/PostTransactionViajes", async (HttpRequest req) =>
            {
                var transaccion = await Body(req);
                var viaje = data.Where("viajes", "IdRoadViajeControl", (int?)transaccion["IdRoadViajeControl"]).FirstOrDefault();
                if (viaje == null) return Results.NotFound();
                viaje["Estado"] = transaccion["Estado"];
                data.Add("transaccionesViajes", transaccion, "IdRoadTransactionViajes");
                return Results.Ok();
            });
            app.MapPost(Api + "Restriccion/AmonestacionApp", async (HttpRequest req) =>
            {
                var a = await Body(req);
                if (!data.Where("conductores", "IdProveedorPersonal", (int?)a["IdProveedorPersonal"]).Any()) return Results.NotFound();
                a["FechaIngresoConsulta"] = ((DateTime?)a["FechaAmonestacion"] ?? DateTime.Now).ToString("dd/MM/yyyy");
                data.Add("amonestaciones", data.Add("amonestacionesApp", a, "IdAmonestacionProveedorApp"), "IdAmonestacionProveedorPersonal");
                return Results.Ok();
            });
            app.MapPut(Api + "Restriccion/AmonestacionApp", async (HttpRequest req) =>
            {
                var cambio = await Body(req);
                var a = data.Where("amonestaciones", "IdAmonestacionProveedorApp", (int?)cambio["IdAmonestacionProveedorApp"]).FirstOrDefault();
                if (a == null) return Results.NotFound();
                a.Merge(cambio);
                return Results.Ok();
            });
            app.MapPost(Api + "Road/PostTranPlanCapacitacion", async (HttpRequest req) =>
            {
                var t = await Body(req);
                if ((string)t["Estado"] == "ASIGNAR")
                {
                    var plan = data.Where("planes", "IdPlan", (int?)t["IdTran"]).FirstOrDefault();
                    var conductor = data.Where("conductores", "IdProveedorPersonal", (int?)t["IdPlanCapacitacion"]).FirstOrDefault();
                    if (plan == null || conductor == null) return Results.NotFound();
                    data.Add("misPlanes", new JObject
                    {
                        ["Proveedor"] = conductor["Proveedor"],
                        ["IdProveedorPersonal"] = conductor["IdProveedorPersonal"],
                        ["NombreCompleto"] = conductor["NombreCompleto"],
                        ["Indentificacion"] = conductor["Identificacion"],
                        ["IdPlan"] = plan["IdPlan"],
                        ["PlanAsignado"] = plan["TituloEncuesta"],
                        ["Comentario"] = t["Comentario"],
                        ["FechaExamen"] = ((DateTime?)plan["FechaFin"])?.ToString("dd/MM/yyyy"),
                        ["Estado"] = "ASIGNADO",
                        ["FechaRegistro"] = t["FechaIngreso"],
                        ["Icono"] = plan["Icono"]
                    }, "IdPlanCapacitacionPersonal");
                }
                data.Add("transaccionesPlanes", t, "IdTransactionComment");
                return Results.Ok();
            });
            app.MapPost(Api + "Road/PostDeviceLog", async (HttpRequest req) => { data.Add("logs", await Body(req), "IdLogSession"); return Results.Ok(); });
            app.MapPost(Api + "Road/PlanCapacitacion/Training", async (HttpRequest req) => { data.Add("examenes", await Body(req), "IdTransactionTraining"); return Results.Ok(); });
            app.MapPost(Api + "Road/Training/Respuesta", async (HttpRequest req) => { data.Add("respuestas", await Body(req), "IdDetalleRespuestaPlan"); return Results.Ok(); });
            app.MapPost(Api + "Road/PlanCapacitacion/TrainingFinish", async (HttpRequest req) => { data.Add("resultados", await Body(req), "IdTransactionTraining"); return Results.Ok(); });
            return app;
        }
    }
}
