/*
 * One locator reading tied to a trip control id: the geocerca label, latitude, longitude and
 * position, plus entry date, user, text date and status. Its locator fields match those in
 * DTORoadGeocercaWarningLocator.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadTransactionLocator
    {
        public int IdRoadTransactionLocator { get; set; }
        public Nullable<int> IdRoadViajeControl { get; set; }
        public string GeocercaLocator { get; set; }
        public Nullable<decimal> LatitudLocator { get; set; }
        public Nullable<decimal> LongitudLocator { get; set; }
        public Nullable<decimal> PosicionLocator { get; set; }
        public Nullable<DateTime> FechaIngreso { get; set; }
        public string UsuarioIngreso { get; set; }
        public string FechaIngresoConsulta { get; set; }
        public string Estado { get; set; }
    }
}
