/*
 * Local SQLite copy of a geofence point; IdSessionGeocerca is the local auto-increment key, while
 * IdGeocerca is stored as given.
 */
using System;
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class RoadGeocerca
    {
        [PrimaryKey, AutoIncrement]
        public int IdSessionGeocerca { get; set; }
        public int IdGeocerca { get; set; }
        public string Goecerca { get; set; }
        public Nullable<decimal> Latitud { get; set; }
        public Nullable<decimal> Longitud { get; set; }
        public Nullable<decimal> Posicion { get; set; }
    }
}
