/*
 * Data object for one session log entry: the person's identification and name; the device model,
 * manufacturer, name, platform and version; and the log date as a DateTime, as text, and as
 * separate year, month and day numbers.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadLogSession
    {

        public int IdLogSession { get; set; }
        public string Identificacion { get; set; }
        public string NombreCompleto { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string DevicePlatform { get; set; }
        public string DeviceVersion { get; set; }
        public Nullable<DateTime> FechaLog { get; set; }
        public string FechaLogConsulta { get; set; }
        public Nullable<int> AnioLog { get; set; }
        public Nullable<int> MesLog { get; set; }
        public Nullable<int> DiaLog { get; set; }
    }
}
