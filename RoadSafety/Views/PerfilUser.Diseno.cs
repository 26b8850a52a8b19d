using Xamarin.Forms;

namespace RoadSafety.Views
{
    public partial class PerfilUser : ContentPage
    {
        // ═══════════════════════════════════════════════════════
        // Diseño de la página
        // ═══════════════════════════════════════════════════════
        private void InitializeComponent()
        {
            Color dorado = Color.FromHex("#CB9F38");
            Color azulOscuro = Color.FromHex("#000A12");
            Color textoOscuro = Color.FromHex("#222222");
            Color lineaGris = Color.FromHex("#EEEEEE");
            Color verde = Color.FromHex("#4CAF50");

            // ── Piezas reutilizables ───────────────────────────
            Label Rotulo(string texto, Color color) => new Label
            {
                Text = texto,
                FontSize = 10,
                TextColor = color,
                FontAttributes = FontAttributes.Bold,
                CharacterSpacing = 1
            };

            Label Valor(string texto, double tamano) => new Label
            {
                Text = texto,
                FontSize = tamano,
                TextColor = textoOscuro
            };

            Label Oculto() => new Label { Text = "0", IsVisible = false };

            BoxView Separador(Thickness margen) => new BoxView
            {
                HeightRequest = 1,
                Color = lineaGris,
                Margin = margen
            };

            StackLayout Titulo(string texto, double tamano, Thickness margen) => new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = margen,
                Children =
                {
                    new BoxView
                    {
                        Color = dorado,
                        WidthRequest = 4,
                        CornerRadius = 2,
                        VerticalOptions = LayoutOptions.Fill
                    },
                    new Label
                    {
                        Text = texto,
                        FontSize = tamano,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = azulOscuro,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };

            Frame Tarjeta(Thickness margen, View contenido) => new Frame
            {
                Margin = margen,
                Padding = 16,
                CornerRadius = 12,
                HasShadow = true,
                BorderColor = dorado,
                BackgroundColor = Color.White,
                Content = contenido
            };

            Frame Aviso(Color fondo, Color borde, bool visible, View contenido) => new Frame
            {
                IsVisible = visible,
                CornerRadius = 10,
                Padding = new Thickness(14, 10),
                Margin = new Thickness(0, 0, 0, 8),
                BackgroundColor = fondo,
                BorderColor = borde,
                HasShadow = false,
                Content = contenido
            };

            // ── Página ─────────────────────────────────────────
            Visual = VisualMarker.Material;
            BackgroundColor = Color.FromHex("#F0F0F0");
            Title = "Mi Perfil";

            RegIdSqLite = new Label { IsVisible = false };
            CodiUnicoReg = new Label { IsVisible = false };
            ScanQR = new StackLayout
            {
                IsVisible = false,
                Children = { RegIdSqLite, CodiUnicoReg }
            };

            // ── Cabecera ───────────────────────────────────────
            Activity = new ActivityIndicator
            {
                IsRunning = false,
                IsEnabled = false,
                IsVisible = false,
                Color = dorado,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 12, 0, 0)
            };

            ImgPersona = new Image
            {
                Source = "LogoSafety.jpg",
                Aspect = Aspect.AspectFill
            };

            TxtNombres = new Label
            {
                Text = "Cargando...",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20, 10, 20, 2),
                LineBreakMode = LineBreakMode.WordWrap
            };

            TxtCargo = new Label
            {
                Text = " ",
                FontSize = 13,
                TextColor = dorado,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20, 0, 20, 2)
            };

            TxtEmpresa = new Label
            {
                Text = " ",
                FontSize = 12,
                TextColor = Color.FromHex("#9AAAB4"),
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20, 0, 20, 20)
            };

            var cabecera = new StackLayout
            {
                BackgroundColor = azulOscuro,
                Spacing = 0,
                Children =
                {
                    new BoxView { HeightRequest = 5, Color = dorado },
                    Activity,
                    new Frame
                    {
                        Margin = new Thickness(0, 18, 0, 0),
                        CornerRadius = 55,
                        HeightRequest = 110,
                        WidthRequest = 110,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 3,
                        BorderColor = dorado,
                        BackgroundColor = Color.FromHex("#111B22"),
                        HasShadow = true,
                        Content = ImgPersona
                    },
                    TxtNombres,
                    TxtCargo,
                    TxtEmpresa
                }
            };

            TxtIdProveedor = new Label { IsVisible = false };
            TxtIdProveedorPersonal = new Label { IsVisible = false };

            // ── Datos del conductor ────────────────────────────
            TxtIdPersona = Valor("—", 15);
            TxtTipoSangre = Valor("—", 15);
            TxtFechaInduccion = Valor("—", 14);
            TxtFechaProximaInduccion = Valor("—", 14);

            var tarjetaConductor = Tarjeta(new Thickness(14, 16, 14, 8), new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    Titulo("Datos del Conductor", 15, new Thickness(0, 0, 0, 14)),
                    new StackLayout
                    {
                        Spacing = 3,
                        Margin = new Thickness(0, 0, 0, 14),
                        Children = { Rotulo("IDENTIFICACIÓN", dorado), TxtIdPersona }
                    },
                    Separador(new Thickness(0, 0, 0, 14)),
                    new StackLayout
                    {
                        Spacing = 3,
                        Margin = new Thickness(0, 0, 0, 14),
                        Children = { Rotulo("TIPO DE SANGRE", dorado), TxtTipoSangre }
                    },
                    Separador(new Thickness(0, 0, 0, 14)),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        Children =
                        {
                            new StackLayout
                            {
                                Spacing = 3,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children = { Rotulo("INDUCCIÓN", dorado), TxtFechaInduccion }
                            },
                            new StackLayout
                            {
                                Spacing = 3,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children = { Rotulo("PRÓXIMA INDUCCIÓN", dorado), TxtFechaProximaInduccion }
                            }
                        }
                    }
                }
            });

            // ── Contacto ───────────────────────────────────────
            Email = new Entry
            {
                Placeholder = "Ingrese su email",
                PlaceholderColor = Color.FromHex("#AAAAAA"),
                TextColor = textoOscuro,
                FontSize = 15,
                BackgroundColor = Color.Transparent
            };

            ActualizarDatosButton = new Button
            {
                Text = "Actualizar Datos",
                BackgroundColor = dorado,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 8,
                HeightRequest = 44,
                Margin = new Thickness(0, 4, 0, 0)
            };
            ActualizarDatosButton.Clicked += ActualizarDatos_Clicked;

            var tarjetaContacto = Tarjeta(new Thickness(14, 0, 14, 8), new StackLayout
            {
                Spacing = 10,
                Children =
                {
                    Titulo("Contacto", 15, new Thickness(0, 0, 0, 4)),
                    Rotulo("EMAIL", dorado),
                    new Frame
                    {
                        Padding = new Thickness(10, 6),
                        CornerRadius = 8,
                        HasShadow = false,
                        BackgroundColor = Color.FromHex("#F7F7F7"),
                        BorderColor = Color.FromHex("#DDDDDD"),
                        Content = Email
                    },
                    ActualizarDatosButton
                }
            });

            // ── Acceso a planta ────────────────────────────────
            DesdeAprobado = Valor("—", 14);
            HastaAprobado = Valor("—", 14);

            DivDiasAprobadoIngreso = Aviso(Color.FromHex("#E8F5E9"), verde, true, new StackLayout
            {
                Spacing = 8,
                Children =
                {
                    new Label
                    {
                        Text = "✓  Ingreso Aprobado a Planta",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.FromHex("#2E7D32")
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 28,
                        Children =
                        {
                            new StackLayout
                            {
                                Spacing = 2,
                                Children = { Rotulo("DESDE", verde), DesdeAprobado }
                            },
                            new StackLayout
                            {
                                Spacing = 2,
                                Children = { Rotulo("HASTA", verde), HastaAprobado }
                            }
                        }
                    }
                }
            });

            DivDiasNoAgendadoIngreso = Aviso(Color.FromHex("#FFF8E1"), Color.FromHex("#FFC107"), false, new Label
            {
                Text = "⚠  Sin días agendados para ingresar",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#E65100")
            });

            DivExpiradoInducccion = Aviso(Color.FromHex("#FFEBEE"), Color.FromHex("#F44336"), false, new Label
            {
                Text = "✗  Inducción expirada — no puede ingresar",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#B71C1C")
            });

            TxtIdIngreso = Oculto();
            TxtAnioIngreso = Oculto();
            TxtMesIngreso = Oculto();
            TxtDiaIngreso = Oculto();
            TxtFechaIngresoConsulta = Oculto();
            TxtHoraIngresoConsulta = Oculto();

            TxtHoraIngreso = Valor("0", 15);
            TxtMinutoIngreso = Valor("0", 15);

            DivHoraIngreso = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Spacing = 28,
                Margin = new Thickness(4, 4, 0, 0),
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 3,
                        Children = { Rotulo("HORA INGRESO", dorado), TxtHoraIngreso }
                    },
                    new StackLayout
                    {
                        Spacing = 3,
                        Children = { Rotulo("MINUTO INGRESO", dorado), TxtMinutoIngreso }
                    }
                }
            };

            BitacoraPerfil = new CollectionView
            {
                HeightRequest = 200,
                SelectionMode = SelectionMode.None,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 8 },
                ItemTemplate = new DataTemplate(new PlantillaBitacora { root = this }.LoadDataTemplate)
            };

            var tarjetaAcceso = Tarjeta(new Thickness(14, 0, 14, 20), new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    Titulo("Acceso a Planta", 15, new Thickness(0, 0, 0, 14)),
                    DivDiasAprobadoIngreso,
                    DivDiasNoAgendadoIngreso,
                    DivExpiradoInducccion,
                    TxtIdIngreso,
                    TxtAnioIngreso,
                    TxtMesIngreso,
                    TxtDiaIngreso,
                    TxtFechaIngresoConsulta,
                    TxtHoraIngresoConsulta,
                    DivHoraIngreso,
                    Separador(new Thickness(0, 14, 0, 14)),
                    Titulo("Historial de Acceso", 13, new Thickness(0, 0, 0, 10)),
                    BitacoraPerfil
                }
            });

            // ── Ensamblado ─────────────────────────────────────
            PageProfile = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Spacing = 0,
                            Children =
                            {
                                cabecera,
                                TxtIdProveedor,
                                TxtIdProveedorPersonal,
                                tarjetaConductor,
                                tarjetaContacto,
                                tarjetaAcceso
                            }
                        }
                    }
                }
            };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { ScanQR, PageProfile }
            };
        }
    }
}
