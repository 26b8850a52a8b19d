/*
 * Hosts the app's master-detail shell, with a menu list on the side and the selected page shown as
 * the detail. The constructor stores the user DNI, then builds the menu and the initial Home
 * detail from it. Each time the page appears, it rebuilds the local geofence records from
 * App.Manager and sets the profile photo from the stored session. Picking a menu entry closes the
 * menu and swaps the detail.
 */
using RoadSafety.DA.SQLite;
using RoadSafety.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace RoadSafety
{
    [Obsolete]
    public partial class MainPage : MasterDetailPage
    {
        public string dniimput;
        public List<ProveedorPersonal> _RegistradoList;

        public MainPage(string UserDni)
        {
            // The DNI is set before MyMenu runs because both the menu pages and Home are built
            // from it.
            dniimput = UserDni;
            InitializeComponent();

            MyMenu();
        }
        private async void CargaDatosInicio()
        {
            App.Database.RemoveGeocercas();
            // Geofences are written one at a time, each awaited, after RemoveGeocercas is called.
            foreach (var geocerca in await App.Manager.GetGeocercas())
            {
                await App.Database.RegistroRoadGeocerca(new RoadGeocerca { IdGeocerca = geocerca.IdGeocerca, Goecerca = geocerca.Goecerca, Latitud = geocerca.Latitud, Longitud = geocerca.Longitud, Posicion = geocerca.Posicion });
            }

            _RegistradoList = new List<ProveedorPersonal>();
            _RegistradoList =  await App.Database.GetSession();            
            if (_RegistradoList.Count > 0)
            {

                // Each session row overwrites the photo source, so the last row wins: with two
                // rows, the second row's RutaFoto is shown.
                for (int i = 0; i < _RegistradoList.Count; i++)
                {                   
                    FotoMiPerfil.Source= _RegistradoList[i].RutaFoto;
                }
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();            
                CargaDatosInicio();            
        }
        public void MyMenu()
        {
            Detail = new NavigationPage(new Home(dniimput));
           
            // A DNI of "0" gets the Telemetría and Amonestación entries. Any other value gets Mi
            // Perfil and Capacitaciones instead.
            if (dniimput == "0")
            {
                // Pages are created once per menu build, so choosing an entry again wraps the same
                // Page instance.
                var menuItems = new List<Menu>
            {

               
                new Menu { Page=  new Home(dniimput) , MenuTitle="Home" },
                new Menu { Page=  new Telemetria() , MenuTitle="Telemetría" },
                new Menu { Page=  new Geocercas() , MenuTitle="Preview Geocercas" },
                new Menu { Page=  new AmonestacionScan() , MenuTitle="Amonestación Personal" },
                new Menu { Page = new LogOut(), MenuTitle ="Cerrar Sesion" }
            };

                ListMenu.ItemsSource = menuItems;
            }
            else
            {
                var menuItems = new List<Menu>
            {
                new Menu { Page=  new Home(dniimput) , MenuTitle="Home" },
                new Menu { Page=  new PerfilUser(dniimput) , MenuTitle="Mi Perfil" },
                new Menu { Page=  new Capacitaciones() , MenuTitle="Capacitaciones" },
                new Menu { Page=  new Geocercas() , MenuTitle="Preview Geocercas" },
                new Menu { Page = new LogOut(), MenuTitle ="Cerrar Sesion" }
            };
                ListMenu.ItemsSource = menuItems;
            }
        }

        public class Menu
        {
            public string MenuTitle { get; set; }
            public Page Page { get; set; }
           
        }

        private void ListMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var menu = e.SelectedItem as Menu;
            // SelectedItem can be null or a non-Menu object. In that case the menu stays open and
            // the detail is unchanged.
            if (menu != null)
            {
                IsPresented = false;
                Detail = new NavigationPage(menu.Page);
            }
        }
    }
}
