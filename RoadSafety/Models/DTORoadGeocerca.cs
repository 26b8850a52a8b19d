/*
 * Transfer shape of a geofence point; the local RoadGeocerca row has these fields plus its own
 * auto-increment key.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTORoadGeocerca
    {
        public int IdGeocerca { get; set; }
        public string Goecerca { get; set; }
        public Nullable<decimal> Latitud { get; set; }
        public Nullable<decimal> Longitud { get; set; }
        public Nullable<decimal> Posicion { get; set; }
    }
}
