/*
 * Looks up a driver by identification. For each record returned, it sends a device login log to
 * the service and stores the record in the local ProveedorPersonal table. The outcome depends only
 * on the last record's two results: when both are above 0, MainPage opens; otherwise, or when no
 * driver is found, an alert is shown and a Login page is pushed. Derived pages need an element
 * named Activity, because the spinner is found by that name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RoadSafety.Models;
using Xamarin.Forms;

namespace RoadSafety.Views
{
    /// <summary>Verificación del conductor que comparten el ingreso por QR (ScanPage) y por identificación (LogDNI).</summary>
    public class VerificaIdentificacionPage : ContentPage
    {
        /// <summary>
        /// Drivers from the most recent lookup.
        /// </summary>
        public List<DTOProveedorPersonal> _SessionList { get; set; }

        /// <summary>
        /// FindByName runs again on every use rather than being cached.
        /// </summary>
        ActivityIndicator Activity => this.FindByName<ActivityIndicator>("Activity");

        [Obsolete]
        public async Task VerificaIdentificacion(string IdentificacionImput)
        {
            Activity.IsEnabled = true;
            Activity.IsRunning = true;
            Activity.IsVisible = true;

            try
            {
                // Each pass of the loop overwrites both counters, so only the last record's
                // results count. With two records whose logs return 0 and then 1, GrabadoLog ends
                // as 1.
                int GrabadoSession = 0;
                int GrabadoLog = 0;
                // The identification is trimmed and lower-cased for the lookup, the same as the QR
                // lookup in AmonestacionScan.
                _SessionList = await App.Manager.GetConductor(IdentificacionImput.Trim().ToLower());
                if (_SessionList.Count > 0)
                {
                    for (int i = 0; i < _SessionList.Count; i++)
                    {
                        // Copies the service record field by field into the local type.
                        // FechaProximaInduccion is stored as ProximaFechaInduccion.
                        RoadSafety.DA.SQLite.ProveedorPersonal Session = new DA.SQLite.ProveedorPersonal
                        {
                            IdSessionPersonal = 0,
                            IdProveedorPersonal = _SessionList[i].IdProveedorPersonal,
                            Identificacion = _SessionList[i].Identificacion,
                            Apellidos = _SessionList[i].Apellidos,
                            Nombres = _SessionList[i].Nombres,
                            NombreCompleto = _SessionList[i].NombreCompleto,
                            Cargo = _SessionList[i].Cargo,
                            RutaFoto = _SessionList[i].RutaFoto,
                            Estado = _SessionList[i].Estado,
                            IdProveedor = _SessionList[i].IdProveedor,
                            Proveedor = _SessionList[i].Proveedor,
                            ProximaFechaInduccion = _SessionList[i].FechaProximaInduccion
                        };


                        // The log carries the device's model, manufacturer, name, platform and OS
                        // version from Xamarin.Essentials. It also stores the current time as a
                        // DateTime, as short date text, and as separate year, month and day.
                        DTORoadLogSession m = new DTORoadLogSession
                        {
                            IdLogSession = 0,
                            Identificacion = _SessionList[i].Identificacion,
                            NombreCompleto = _SessionList[i].NombreCompleto,
                            DeviceModel = Xamarin.Essentials.DeviceInfo.Model,
                            DeviceManufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer,
                            DeviceName = Xamarin.Essentials.DeviceInfo.Name,
                            DevicePlatform = Xamarin.Essentials.DeviceInfo.Platform.ToString(),
                            DeviceVersion = Xamarin.Essentials.DeviceInfo.VersionString,
                            FechaLog = DateTime.Now,
                            FechaLogConsulta = DateTime.Now.ToShortDateString(),
                            AnioLog = DateTime.Now.Year,
                            MesLog = DateTime.Now.Month,
                            DiaLog = DateTime.Now.Day
                        };

                        // The log is sent before the local save. If sending throws, that record is
                        // never saved locally and the catch takes the user to Login.
                        int valor = await App.Manager.TransactionLogDevice(m);
                        GrabadoLog = valor;
                        valor = await App.Database.RegistroProveedorPersonal(Session);

                        GrabadoSession = valor;
                    }

                    // The log result is checked first, so a failed log reports a system error even
                    // when the local save worked.
                    if (GrabadoLog > 0)
                    {
                        if (GrabadoSession > 0)
                        {
                            // MainPage gets the identification as typed, not the trimmed
                            // lower-case form used for the lookup.
                            await Navigation.PushModalAsync(new MainPage(IdentificacionImput));
                            Activity.IsEnabled = false;
                            Activity.IsRunning = false;
                            Activity.IsVisible = false;

                        }
                        else
                        {
                            await RegresarALogin("Advertencia", "Identificacion no registrada en el sistema");
                        }
                    }
                    else
                    {
                        await RegresarALogin("Error de sistema", "No se pudo registrar el ingreso del dispositivo");
                    }
                }
                else
                {
                    await RegresarALogin("Advertencia", "Identificacion no registrada en el sistema");
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the lookup, the log or the local save ends here. The spinner
                // is hidden, the message is shown and a new Login page is pushed.
                Activity.IsEnabled = false;
                Activity.IsRunning = false;
                Activity.IsVisible = false;
                await base.DisplayAlert("Error de sistema", ex.Message, "Cerrar");
                await Navigation.PushModalAsync(new Login());
            }
        }

        /// <summary>
        /// Waits for the alert to close before pushing Login. The spinner is turned off only after
        /// the push completes.
        /// </summary>
        async Task RegresarALogin(string titulo, string mensaje)
        {
            await base.DisplayAlert(titulo, mensaje, "Cerrar");
            await Navigation.PushModalAsync(new Login());
            Activity.IsEnabled = false;
            Activity.IsRunning = false;
            Activity.IsVisible = false;
        }
    }
}
