using System;
using System.IO;
using RoadSafety.Host;
using RoadSafety.Interface;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoadSafety.Tests
{
    /// <summary>A fresh device for each test: empty local data, the app started through the host.</summary>
    public static class Dispositivo
    {
        static Dispositivo()
        {
            var datos = Path.Combine(Path.GetTempPath(), "roadsafety-tests-" + Environment.ProcessId);
            if (Directory.Exists(datos)) Directory.Delete(datos, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", datos);
            DependencyService.Register<IHandHeldLocHelper, HandHeldLocHelper>();
        }

        public static HostDriver Iniciar(Action antes = null)
        {
            UiThread.Current.Invoke(() =>
            {
                App.Database.RemoveSession();
                Application.OpenDialogs.Clear();
                antes?.Invoke();
            });
            return new HostDriver(() => new App());
        }
    }
}
