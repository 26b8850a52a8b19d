using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using RoadSafety.Models;
using System.Net.Http;
using Newtonsoft.Json;
using RoadSafety.ApiResponseModel;
using Plugin.Media;
using RoadSafety.Helper;
using RoadSafety.Pages.PdfReport;
using RoadSafety.Resources;
using RoadSafety.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

using RoadSafety.Models.ApiResponseModel;

namespace RoadSafety.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Home : Xamarin.Forms.ContentPage
    {
        public Home()
        {
            InitializeComponent();
            checklistlist.ItemsSource = CheckList;
            EditarCommand = new Xamarin.Forms.Command(ExecuteEditarCommand);
            HistorialCommand = new Xamarin.Forms.Command(ExecuteHistorialCommand);
            SyncCommand = new Xamarin.Forms.Command(ExecuteSyncCommand);
            ReportCommand = new Xamarin.Forms.Command(ExecuteReportCommand);
            DesactivarCommand = new Xamarin.Forms.Command(ExecuteDesactivarCommand);
            LogoCommand = new Xamarin.Forms.Command(ExecuteLogoCommand);
            MapCommand = new Xamarin.Forms.Command(ExecuteMapCommand);
            _mapLink = new System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION>();
            _mapLinkPOI = new System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION_POI>();

            

            try
            {
                lblUsuario.Text = Config.Usercode.ToString() + "-" + Config.DescUsuario + " | " + Config.SiglaEmpresa.Trim();
                lblLogo.Text = Config.Logo.ToString();
                lblLogoSync.Text = Config.Sincronizar.ToString();
                lblLogoReport.Text = Config.Reportes.ToString();
                lblLogoDesactivar.Text = Config.Desactivar.ToString();
                lblLogoMap.Text = Config.Map.ToString();


                if (Device.RuntimePlatform == Device.iOS)
                {
                    mFrameTop.CornerRadius = 16;
                }
                var _db = new Config().OpenConnection();



                lblCantidad.Text = _db.Table<hChecklist>().CountAsync(q => !q.Excluir && q.TemporalId == "").Result.ToString();
                var eRutaCabecera = _db.Table<eRutaCabecera>().Where(q => q.Estado == 1 && !q.Excluir && q.CodPlanta == Config.Usercode).ToListAsync().Result.FirstOrDefault();
                if (eRutaCabecera != null)
                {
                    AsignarCheckList();
                    hIniciarViaje _iniciar = _db.Table<hIniciarViaje>().Where(q => q.eRutaCabeceraTemporalId == eRutaCabecera.TemporalId).ToListAsync().Result.FirstOrDefault();
                    if (_iniciar != null)
                    {
                        busqueda.IsVisible = false;

                        _mapLink.AddRange(_db.Table<eRUTAMASTER_MAPA_UBICACION>().Where(m => m.Codigo == eRutaCabecera.Numero).ToListAsync().Result);
                        _mapLink.AddRange(_db.Table<eRUTAMISION_MAPA_UBICACION>().Where(m => m.Codigo == eRutaCabecera.Numero).ToListAsync().Result);
                        _mapLinkPOI.AddRange(_db.Table<eRUTAMASTER_MAPA_UBICACION_POI>().Where(m => m.Codigo == eRutaCabecera.Numero).ToListAsync().Result);
                        _mapLinkPOI.AddRange(_db.Table<eRUTAMISION_MAPA_UBICACION_POI>().Where(m => m.Codigo == eRutaCabecera.Numero).ToListAsync().Result);

                        if (_mapLink!=null)
                        if(_mapLink.Count>0)
                        {
                            iconMap.IsVisible = true;
                            imgMap.IsVisible = true;
                            lblLogoMap.IsVisible = true;
                        }

                        listaresponse.Add(new ItemMenuResponse(eRutaCabecera.TemporalId, RoadSafety.Resources.AppResources.ActualizarDocumento, RoadSafety.Resources.AppResources.Tap, true));
                        listresponse.ItemsSource = listaresponse;
                    }
                }

            }
            catch (Exception ex)
            {

            }
        }

        void ExecuteMapCommand()
        {
            var _db = new Config().OpenConnection();
            var eRutaCabecera = _db.Table<eRutaCabecera>().Where(q => q.Estado == 1 && !q.Excluir && q.CodPlanta == Config.Usercode).ToListAsync().Result.FirstOrDefault();
            Navigation.PushAsync(new MapPage(_mapLink, _mapLinkPOI, 0, eRutaCabecera.Numero), false);
        }

        public static string SearchText { set; get; }
        public Xamarin.Forms.Command HistorialCommand { get; set; }
        public Xamarin.Forms.Command SyncCommand { get; set; }
        public Xamarin.Forms.Command ReportCommand { get; set; }
        public Xamarin.Forms.Command DesactivarCommand { get; set; }
        public Xamarin.Forms.Command LogoCommand { get; set; }
        public Xamarin.Forms.Command MapCommand { get; set; }

        public Xamarin.Forms.Command EditarCommand { get; set; }
        public ICommand TapCommand => new Xamarin.Forms.Command<string>(OnTapped);


        public List<ItemMenuResponse> listaresponse = new List<ItemMenuResponse>();
        public System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION> _mapLink = new System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION>();
        public System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION_POI> _mapLinkPOI = new System.Collections.ObjectModel.ObservableCollection<eRUTAMASTER_MAPA_UBICACION_POI>();

        void ExecuteEditarCommand()
        {
            Navigation.PushAsync(new Pages.Config_Ruta());
        }

        void ExecuteHistorialCommand()
        {
            Navigation.PushAsync(new Pages.History.hChecklistPage());
        }

        async void ExecuteSyncCommand()
        {
            var con = Connectivity.NetworkAccess;
            if (con != NetworkAccess.Internet)
            {
                return;
            }

            var _rootPage = Application.Current.MainPage;
            Config.showMenu = await _rootPage.DisplayAlert(RoadSafety.Resources.AppResources.Informacion, RoadSafety.Resources.AppResources.Estasseguro, RoadSafety.Resources.AppResources.Si, RoadSafety.Resources.AppResources.No);
            if (Config.showMenu == false) { return; }
            await Navigation.PushPopupAsync(new Pages.PopupSync());
        }

        async void ExecuteReportCommand()
        {
            var _db = new Config().OpenConnection();
            var eRutaCabecera = _db.Table<eRutaCabecera>().Where(q => q.Estado == 1 && !q.Excluir && q.CodPlanta == Config.Usercode).ToListAsync().Result.FirstOrDefault();

            if (eRutaCabecera == null)
            {
                return;
            }

            var _check = _db.Table<hChecklistDetalle>().Where(q => q.TemporalIdCheck == eRutaCabecera.TemporalId && !q.Excluir).ToListAsync().Result;

            if (eRutaCabecera.Estado == 1 && (_check == null || _check.Count == 0))
            {
                return;
            }

            if (eRutaCabecera.Estado == 1 && _check.Count > 0)
            {
                var _rootPage = Application.Current.MainPage;
                var result = await _rootPage.DisplayAlert(RoadSafety.Resources.AppResources.Information, RoadSafety.Resources.AppResources.FinalizarViaje, RoadSafety.Resources.AppResources.Yes, RoadSafety.Resources.AppResources.No);
                if (result == false)
                {
                    return;
                }
            }


            var _PdfReportTaskViewModel = new Pages.PdfReport.PdfReportTaskViewModel();
            var pathFile = _PdfReportTaskViewModel.OnPrintHandle();
            if (String.IsNullOrEmpty(pathFile))
            {
                return;
            }

            if (eRutaCabecera != null)
            {
                var Check = _db.Table<hChecklist>().Where(q => q.TemporalId.Equals(eRutaCabecera.TemporalId) && !q.Excluir).ToListAsync().Result.FirstOrDefault();
                if (Check != null)
                {
                    Check.Finalizar = true;
                    Check.FechaFin = DateTime.Now;

                    Check.UsuarioTransaccion = RoadSafety.Resources.Config.CodUsuario;
                    Check.FechaTransaccion = DateTime.Now;
                    Check.ComentarioFin = _check.Where(q => q.Estado == false).Count().ToString();
                    Check.RevisionEstado = _check.Where(q => q.Estado == false).Count() == 0 ? 1 : 2;
                    _db.UpdateAsync(Check);
                }


                eRutaCabecera.Estado = 3;
                eRutaCabecera.DesFechaFin = DateTime.Now;
                eRutaCabecera.DesUsuarioFin = RoadSafety.Resources.Config.CodUsuario;
                eRutaCabecera.DesFechaTransaccion = DateTime.Now;
                _db.UpdateAsync(eRutaCabecera);

                lblCantidad.Text = (Convert.ToInt16(lblCantidad.Text) + 1).ToString();
                listaresponse.Clear();
                listresponse.ItemsSource = null;
                checklistlist.ItemsSource = null;
                buttonEditar.IsVisible = true;
                busqueda.IsVisible = true;
                iconMap.IsVisible = false;
                imgMap.IsVisible = false;
                lblLogoMap.IsVisible = false;
                hIniciarViaje _iniciar = _db.Table<hIniciarViaje>().Where(q => q.eRutaCabeceraTemporalId == eRutaCabecera.TemporalId).ToListAsync().Result.FirstOrDefault();
                if (_iniciar != null)
                {
                    _iniciar.Estado = 2;
                    _iniciar.TiempoFin = DateTime.Now;
                    _iniciar.UsuarioFin = RoadSafety.Resources.Config.CodUsuario;
                    _iniciar.FechaTransaccion = DateTime.Now;
                    await _db.UpdateAsync(_iniciar);


                }
            }
        }

        void ExecuteLogoCommand()
        {
            return;
        }

        void ExecuteDesactivarCommand()
        {
            var _db = new Config().OpenConnection();
            var eRutaCabecera = _db.Table<eRutaCabecera>().Where(q => q.Estado == 1 && !q.Excluir && !q.Excluir && q.CodPlanta == Config.Usercode).ToListAsync().Result.FirstOrDefault();

            if (eRutaCabecera == null)
            {
                return;
            }

            eRutaCabecera.Estado = 2; ;
            eRutaCabecera.ModoAnterior = eRutaCabecera.Modo;
            eRutaCabecera.Modo = 2;
            eRutaCabecera.DesFechaTransaccion = DateTime.Now;
            _db.UpdateAsync(eRutaCabecera);


            listaresponse.Clear();
            listresponse.ItemsSource = null;
            checklistlist.ItemsSource = null;
            buttonEditar.IsVisible = true;
            busqueda.IsVisible = true;
            iconMap.IsVisible = false;
            imgMap.IsVisible = false;
            lblLogoMap.IsVisible = false;
            hIniciarViaje _iniciar = _db.Table<hIniciarViaje>().Where(q => q.eRutaCabeceraTemporalId == eRutaCabecera.TemporalId).ToListAsync().Result.FirstOrDefault();
            if (_iniciar != null)
            {
                _iniciar.Estado = 2;
                _iniciar.TiempoFin = DateTime.Now;
                _iniciar.UsuarioFin = RoadSafety.Resources.Config.CodUsuario;
                _iniciar.FechaTransaccion = DateTime.Now;
                _db.UpdateAsync(_iniciar);
            }
        }


        public async void AsignarCheckList()
        {
            var _db = new Config().OpenConnection();
            var eRutaCabecera = _db.Table<eRutaCabecera>().Where(q => q.Estado == 1 && !q.Excluir && q.CodPlanta == Config.Usercode).ToListAsync().Result.FirstOrDefault();

            lblTotal.Text = string.Empty;
            lblPlanta.Text = string.Empty;

            if (eRutaCabecera != null)
            {
                lblPlanta.Text = eRutaCabecera.PlantaNombre;
                lblTotal.Text = "1";
            }


            var Comportamiento = await _db.Table<mComportamientoVehicular>().ToListAsync();
            var eRutaDetalle = await _db.Table<eRutaDetalle>().Where(q => q.eRutaCabeceraTemporalId == eRutaCabecera.TemporalId).ToListAsync();
            var _documentos = await _db.Table<tConfiguracion>().Where(q => q.TipoId == 4 && q.Excluir == false).ToListAsync();

            var _pesoTotal = 0.0;
            foreach (var item in eRutaDetalle)
            {
                if (item.PesoUm == 1)
                {
                    _pesoTotal = _pesoTotal + item.PesoTotalNeto;
                }
                else
                {
                    _pesoTotal = _pesoTotal + item.PesoTotalNeto * 0.453592;
                }
            }

            var _capInstalada = Comportamiento.Where(q => q.CodComportamiento == "01.EXCESO VELOCIDAD INSTALAD.").Select(q => q.Valor).FirstOrDefault();
            var Planta = Preferences.Get("ZonaPlanta", "0");

            busqueda.IsToolbarEnabled = true;
            if (Planta == "IMP" || Planta == "MCL" ||Planta == "MIS")
            {
                busqueda.IsToolbarEnabled = false;
            }


            foreach (var item in _documentos)
            {
                CheckList.Add(new checkInfo(item.Nombre, ""));
            }

            if (Planta=="LAT"||Planta=="MET")
            { 
                CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.Proveedor + " " + eRutaCabecera.PlantaNombre, ""));
            }else
            {
                CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.Planta + " " + eRutaCabecera.PlantaNombre, ""));
            }

            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.Placa + " " + eRutaCabecera.Placa , ""));
            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.TipoOperacion + " " + eRutaCabecera.TipoVehiculo, ""));

            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.ExcesoVelocidad + " " + _capInstalada, ""));

            if (Planta != "LCL" && Planta != "MCL")
            {
                CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.VelocidadPermitida + " 110 " + RoadSafety.Resources.AppResources.Kmh, ""));
            }
            else {
                CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.VelocidadPermitida + " 80 " + RoadSafety.Resources.AppResources.Kmh, ""));
            }

            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.PesoTotalCarga + " " + _pesoTotal.ToString("#,###,###"), ""));
            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.FechayHoraProgSalida + eRutaCabecera.FecJornada.Value.ToString("dd/MM/yyyy")+" "+eRutaCabecera.HoraSalida.Value.ToString("hh\\:mm"), ""));
            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.TaraRampla + " " + eRutaCabecera.Tara, ""));
            CheckList.Add(new checkInfo(RoadSafety.Resources.AppResources.Conductor + " " + eRutaCabecera.Chofer, ""));
            checklistlist.ItemsSource = CheckList.OrderBy(q => q.Code);
        }

        public static List<checkInfo> CheckList = new List<checkInfo>();

        static Xamarin.Forms.DataTemplate CreateViajeItemTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var planta = new Xamarin.Forms.Label
                {
                    FontSize = 13,
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                    TextColor = Xamarin.Forms.Color.FromHex("#000A12"),
                    LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap
                };
                planta.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("PlantaCentroDistribucion", stringFormat: "📍 {0}"));

                var estado = new Xamarin.Forms.Label
                {
                    FontSize = 12,
                    FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                    TextColor = Xamarin.Forms.Color.FromHex("#2E7D32")
                };
                estado.SetBinding(Xamarin.Forms.Label.TextProperty, "Estado");

                var comentario = new Xamarin.Forms.Label
                {
                    FontSize = 11,
                    TextColor = Xamarin.Forms.Color.FromHex("#666666"),
                    LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap
                };
                comentario.SetBinding(Xamarin.Forms.Label.TextProperty, "Comentario");

                return new Xamarin.Forms.StackLayout
                {
                    Spacing = 6,
                    Padding = new Xamarin.Forms.Thickness(0, 4, 0, 4),
                    Children =
                    {
                        planta,
                        new Xamarin.Forms.StackLayout
                        {
                            Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                            Spacing = 16,
                            Children =
                            {
                                CreateCampoViaje("INICIO", CreateFechaViaje("FechaInicio")),
                                CreateCampoViaje("FIN", CreateFechaViaje("FechaFin")),
                                CreateCampoViaje("ESTADO", estado)
                            }
                        },
                        comentario,
                        new Xamarin.Forms.BoxView
                        {
                            HeightRequest = 1,
                            Color = Xamarin.Forms.Color.FromHex("#F0F0F0")
                        }
                    }
                };
            });
        }

        static Xamarin.Forms.StackLayout CreateCampoViaje(string titulo, Xamarin.Forms.Label valor)
        {
            var etiqueta = new Xamarin.Forms.Label
            {
                Text = titulo,
                FontSize = 9,
                TextColor = Xamarin.Forms.Color.FromHex("#CB9F38"),
                FontAttributes = Xamarin.Forms.FontAttributes.Bold,
                CharacterSpacing = 1
            };
            return new Xamarin.Forms.StackLayout
            {
                Spacing = 1,
                Children = { etiqueta, valor }
            };
        }

        static Xamarin.Forms.Label CreateFechaViaje(string path)
        {
            var fecha = new Xamarin.Forms.Label
            {
                FontSize = 12,
                TextColor = Xamarin.Forms.Color.FromHex("#222222")
            };
            fecha.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(path, stringFormat: "{0:dd/MM/yyyy}"));
            return fecha;
        }
    }
}
