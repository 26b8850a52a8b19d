/*
 * Holds one shared local database and one service manager, each created on first use through its
 * static property. At start-up it chooses the first page from the sessions stored in that
 * database.
 */
using RoadSafety.DA.Data;
using RoadSafety.Interface;
using RoadSafety.Services;
using RoadSafety.Views;
using Xamarin.Forms;

namespace RoadSafety
{
    public class App : Application
    {
        static DataAccess database;
        static ServicesManager manager;

        public static DataAccess Database
        {
            get
            {
                if (database == null)
                {
                    database = new DataAccess(DependencyService.Get<IHandHeldLocHelper>().GetLocalFilePath("RoadSafety.db3"));
                }
                return database;
            }
        }

        public static ServicesManager Manager
        {
            get
            {
                if (manager == null)
                {
                    manager = new ServicesManager(new RestService());
                }
                return manager;
            }
        }

        public App()
        {
            // Registration has to come before the first read of Database, because Database
            // resolves IHandHeldLocHelper through DependencyService to find the file path.
            DependencyService.Register<IHandHeldLocHelper, HandHeldLocHelper>();

            // Result blocks until the stored sessions are loaded. If there is at least one,
            // MainPage opens with the first session's Identificacion; otherwise the privacy policy
            // page is shown.
            var sesion = Database.GetSession().Result;
            if (sesion.Count > 0)
            {
                MainPage = new MainPage(sesion[0].Identificacion);
            }
            else
            {
                MainPage = new PoliticaPrivacidadApp();
            }
        }
    }
}
