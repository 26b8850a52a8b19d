using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PortalApi;
using RoadSafety.Comun;
using Plugin.Media;
using RoadSafety.Host;
using RoadSafety.Interface;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoadSafety.Tests
{
    /// <summary>
    /// The portal stand-in on a free loopback port, started once for all tests, and the app pointed at it;
    /// a fresh device for each test: empty local data, the portal back to its seed, the app started through the host.
    /// </summary>
    public static class Dispositivo
    {
        public static readonly PortalData Portal;
        public const string Conductor = "0912345678";

        static Dispositivo()
        {
            // Port 0 lets the system pick a free port. Urls gives the address actually bound only
            // after StartAsync.
            var portal = PortalServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            portal.StartAsync().GetAwaiter().GetResult();
            Portal = portal.Services.GetRequiredService<PortalData>();
            // This has to be set before any App is created, so every test's app talks to this
            // portal.
            Environment.SetEnvironmentVariable("ROADSAFETY_API", portal.Urls.First());

            // The folder is unique to this process, so local data starts empty. A leftover from an
            // earlier run with the same process id is removed.
            var datos = Path.Combine(Path.GetTempPath(), "roadsafety-tests-" + Environment.ProcessId);
            if (Directory.Exists(datos)) Directory.Delete(datos, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", datos);
            DependencyService.Register<IHandHeldLocHelper, HandHeldLocHelper>();
        }

        public static HostDriver Iniciar(Action antes = null)
        {
            // The portal, camera, permissions and location are reset before every test, so no test
            // sees another's state.
            Portal.Reset();
            CrossMedia.Current.NextPhoto = null;
            Permissions.Answer = PermissionStatus.Granted;
            Geolocation.Position = null;
            // The database is touched on the UI thread. antes runs after the session is removed,
            // so it can seed a session of its own.
            UiThread.Current.Invoke(() =>
            {
                App.Database.RemoveSession();
                antes?.Invoke();
            });
            return new HostDriver(() => new App());
        }

        /// <summary>A driver signed in by QR: the device ends on the driver's Home.</summary>
        public static HostDriver ConductorEnHome(string dni = Conductor)
        {
            var host = Iniciar();
            host.Execute("tap BtnDeAcuerdo");
            host.Execute("tap BtnLoginQR");
            host.Execute("scan " + dni);
            return host;
        }

        /// <summary>The administrator signed in: the device ends on the admin menu's Home.</summary>
        public static HostDriver AdministradorEnMenu()
        {
            var host = Iniciar();
            host.Execute("tap BtnDeAcuerdo");
            host.Execute("tap BtnLoginAdmin");
            host.Execute("type TxtUsuario admin");
            host.Execute("type TxtClave Safety2026");
            host.Execute("tap BtnIngresar");
            return host;
        }

        /// <summary>The portal out of reach (nothing listens on port 1), as on a device without network, until disposed.</summary>
        public static IDisposable SinPortal() => new RutasGuardadas();

        sealed class RutasGuardadas : IDisposable
        {
            /// <summary>
            /// Both routes are saved first, so Dispose restores them even when the command throws.
            /// </summary>
            readonly string ruta = Constants.RouteUrl, ruta2 = Constants.RouteUrl2;
            public RutasGuardadas()
            {
                // Nothing listens on port 1. This only works while the routes start with
                // Constants.BaseAddress; otherwise Replace changes nothing and the portal stays
                // reachable.
                Constants.RouteUrl = ruta.Replace(Constants.BaseAddress, "http://127.0.0.1:1");
                Constants.RouteUrl2 = ruta2.Replace(Constants.BaseAddress, "http://127.0.0.1:1");
            }
            public void Dispose() => (Constants.RouteUrl, Constants.RouteUrl2) = (ruta, ruta2);
        }

        /// <summary>One command with the portal out of reach.</summary>
        public static string SinPortal(HostDriver host, string comando)
        {
            using (SinPortal()) return host.Execute(comando);
        }

        /// <summary>A test image file, as the camera would save it.</summary>
        public static string Foto()
        {
            var path = Path.Combine(Path.GetTempPath(), "roadsafety-foto.jpg");
            // The file holds 10 bytes, starting with the JPEG start marker FF D8 and ending with
            // the end marker FF D9. Tests compare exactly these 10 bytes. It is rewritten on each
            // call.
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4, 0xFF, 0xD9 });
            return path;
        }
    }
}
