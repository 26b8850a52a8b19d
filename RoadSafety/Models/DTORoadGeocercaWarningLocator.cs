/*
 * Pairs a locator reading (the fields ending in Locator) with a route geofence point (the fields
 * ending in Geocerca or Route) under one IdRoadViajeControl. It also carries an entry date, the
 * entering user, a text form of that date and a status.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadGeocercaWarningLocator
    {
            public int IdRoadGeocercaWarningLocator { get; set; }
            public Nullable<int> IdRoadViajeControl { get; set; }
            public string GeocercaLocator { get; set; }
            public Nullable<decimal> LatitudLocator { get; set; }
            public Nullable<decimal> LongitudLocator { get; set; }
            public Nullable<decimal> PosicionLocator { get; set; }
            /// <summary>
            /// The route-side point, described by the same three coordinates as the locator fields
            /// above.
            /// </summary>
            public string GeocercaRoute { get; set; }
            public Nullable<decimal> LatitudGeocerca { get; set; }
            public Nullable<decimal> LongitudGeocerca { get; set; }
            public Nullable<decimal> PosicionGeocerca { get; set; }
            public Nullable<DateTime> FechaIngreso { get; set; }
            public string UsuarioIngreso { get; set; }
            public string FechaIngresoConsulta { get; set; }
            public string Estado { get; set; }
    }
}
