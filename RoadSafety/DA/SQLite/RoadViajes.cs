/*
 * Local trip row; GetRoadViaje returns only the rows whose Estado equals "PROCESO".
 */
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class RoadViajes
    {
        [PrimaryKey, AutoIncrement]
        public int IdViaje { get; set; }
        public int IdRoadViajeControl { get; set; }
        public string Estado { get; set; }
    }
}
