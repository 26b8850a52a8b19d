/*
 * Second temporary point table; rows whose Goecerca is Geolocator are the ones that GetRoadTmp2
 * skips and DeleteLocators removes.
 */
using System;
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class RoadTmp2
    {
        [PrimaryKey, AutoIncrement]
        public int IdRoadTmp2 { get; set; }
        public string Goecerca { get; set; }
        public Nullable<decimal> Latitud { get; set; }
        public Nullable<decimal> Longitud { get; set; }
        public Nullable<decimal> Posicion { get; set; }
    }
}
