/*
 * Wraps one async SQLite connection over the app's six local tables: session and ProveedorPersonal
 * rows, geofence points, two temporary point tables and trips. The constructor creates every table
 * before any other method can run. Inserts and reads return tasks for the caller to await, while
 * the Remove methods that return int block until their tables are dropped and recreated. In
 * RoadTmp2, rows whose Goecerca is Geolocator are kept apart from the other rows: GetRoadTmp2
 * skips them and DeleteLocators removes only them.
 */
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RoadSafety.DA.Data
{
    public class DataAccess
    {
        readonly SQLiteAsyncConnection database;

        public DataAccess(string dbpath)
        {
            // The second argument tells sqlite-net to store DateTime values as ticks.
            database = new SQLiteAsyncConnection(dbpath, true);
            // Wait blocks until each table exists, so no query runs against a missing table;
            // creating a table that already exists keeps its rows.
            database.CreateTableAsync<SQLite.ProveedorPersonal>().Wait();
            database.CreateTableAsync<SQLite.RoadGeocerca>().Wait();
            database.CreateTableAsync<SQLite.RoadTmp1>().Wait();
            database.CreateTableAsync<SQLite.RoadTmp2>().Wait();
            database.CreateTableAsync<SQLite.RoadViajes>().Wait();
            database.CreateTableAsync<SQLite.Session>().Wait();
        }

        public Task<int> RegistroSession(SQLite.Session session)
        {
            return database.InsertAsync(session);
        }

        public Task<int> RegistroRoadViaje(SQLite.RoadViajes item)
        {
            return database.InsertAsync(item);
        }

        public Task<List<SQLite.RoadViajes>> GetRoadViaje()
        {
            // Only trips whose Estado is exactly "PROCESO" are returned; an empty list means there
            // are none.
            return database.Table<SQLite.RoadViajes>().Where(a => a.Estado == "PROCESO").ToListAsync(); 
        }



        /// <summary>
        /// Returns every ProveedorPersonal row; the Session table is not read here.
        /// </summary>
        public Task<List<SQLite.ProveedorPersonal>> GetSession()
        {           
                return database.Table<SQLite.ProveedorPersonal>().ToListAsync();
        }


        public Task<int> RegistroProveedorPersonal(SQLite.ProveedorPersonal session)
        {
            return database.InsertAsync(session);
        }
        

        public Task<int> RegistroRoadGeocerca(SQLite.RoadGeocerca item)
        {
            return database.InsertAsync(item);
        }

        public Task<List<SQLite.RoadGeocerca>> GetRoadGeocerca()
        {
            return database.Table<SQLite.RoadGeocerca>().ToListAsync();
        }

        public Task<List<SQLite.RoadTmp1>> GetRoadTmp1()
        {
            return database.Table<SQLite.RoadTmp1>().ToListAsync();
        }

        
        public Task<SQLite.RoadTmp2> GetRoadTmp2(decimal positionlocator)
        {
            // Picks the non-Geolocator row with the smallest Posicion strictly above the argument.
            // For example, with Posicion values 1, 2 and 3 and an argument of 1.5, it returns the
            // row at 2. It returns null when no row is higher.
            return database.Table<SQLite.RoadTmp2>().Where(a => a.Goecerca != "Geolocator" && a.Posicion > positionlocator).OrderBy(a=> a.Posicion).FirstOrDefaultAsync();
        }
       

        public Task<int> RegistroRoadTmp1(SQLite.RoadTmp1 item)
        {
            return database.InsertAsync(item);
        }

        public Task<int> RegistroRoadTmp2(SQLite.RoadTmp2 item)
        {
            return database.InsertAsync(item);
        }

        /// <summary>
        /// Drops and recreates all six tables, which clears every row and resets AutoIncrement
        /// counters; it always returns 1.
        /// </summary>
        public int RemoveSession()
        {
            database.DropTableAsync<SQLite.ProveedorPersonal>().Wait();
            database.DropTableAsync<SQLite.RoadGeocerca>().Wait();
            database.DropTableAsync<SQLite.RoadTmp1>().Wait();
            database.DropTableAsync<SQLite.RoadTmp2>().Wait();
            database.DropTableAsync<SQLite.RoadViajes>().Wait();
            database.DropTableAsync<SQLite.Session>().Wait();

            database.CreateTableAsync<SQLite.ProveedorPersonal>().Wait();
            database.CreateTableAsync<SQLite.RoadGeocerca>().Wait();
            database.CreateTableAsync<SQLite.RoadTmp1>().Wait();
            database.CreateTableAsync<SQLite.RoadTmp2>().Wait();
            database.CreateTableAsync<SQLite.RoadViajes>().Wait();
            database.CreateTableAsync<SQLite.Session>().Wait();
            return 1;
        }

        /// <summary>
        /// Same drop-and-recreate, for the geofence table only.
        /// </summary>
        public int RemoveGeocercas()
        {            
            database.DropTableAsync<SQLite.RoadGeocerca>().Wait();                              
            database.CreateTableAsync<SQLite.RoadGeocerca>().Wait();
            return 1;
        }

        /// <summary>
        /// Same drop-and-recreate, for the trip table only.
        /// </summary>
        public int RemoveViajeEnProceso()
        {          
            database.DropTableAsync<SQLite.RoadViajes>().Wait();

            database.CreateTableAsync<SQLite.RoadViajes>().Wait();

            return 1;
        }


        /// <summary>
        /// Unlike the Remove methods above, this deletes the rows but keeps the table, so
        /// AutoIncrement ids keep counting up. The task's result is the number of rows deleted.
        /// </summary>
        public Task<int> RemoveTmp1()
        {
            return database.DeleteAllAsync<SQLite.RoadTmp1>();
        }

        public Task<int> RemoveTmp2()
        {
            return database.DeleteAllAsync<SQLite.RoadTmp2>();
        }

        public Task<int> DeleteLocators()
        {          
            // Deletes only Geolocator rows and leaves the rows that GetRoadTmp2 reads; the result
            // is the number deleted.
            return database.Table<SQLite.RoadTmp2>().DeleteAsync(x => x.Goecerca == "Geolocator");     
        }
    }
}
