/*
 * Temporary SQLite point table with RoadGeocerca's fields minus IdGeocerca; RemoveTmp1 empties it
 * without dropping it.
 */
using System;
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class RoadTmp1
    {
        [PrimaryKey, AutoIncrement]
        public int IdRoadTmp1 { get; set; }
        public string Goecerca { get; set; }
        public Nullable<decimal> Latitud { get; set; }
        public Nullable<decimal> Longitud { get; set; }
        public Nullable<decimal> Posicion { get; set; }
    }
}
