/*
 * Administrator login. It checks the user and password with the service manager, stores the first
 * matching user as a local Session, and opens MainPage modally.
 */
using System;
using System.Collections.Generic;
using RoadSafety.DA.SQLite;
using RoadSafety.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAdmin : ContentPage
    {
        public List<DTOUsuarios> _SessionList { get; set; }

        public LoginAdmin()
        {
            InitializeComponent();
        }

        [Obsolete]
        async void BtnIngresar_Clicked(object sender, EventArgs e)
        {
            // Both fields must be non-blank. Later, the user name is trimmed but the password is
            // sent exactly as typed.
            if (string.IsNullOrWhiteSpace(TxtUsuario.Text) || string.IsNullOrWhiteSpace(TxtClave.Text))
            {
                await DisplayAlert("Aviso", "Ingrese su usuario y contraseña.", "Cerrar");
                return;
            }

            Activity.IsRunning = true;
            Activity.IsVisible = true;
            try
            {
                _SessionList = await App.Manager.GetSession(TxtUsuario.Text.Trim(), TxtClave.Text);
                if (_SessionList.Count > 0)
                {
                    // Only the first returned user is stored. Its password is saved as the service
                    // returned it in txClave, not as typed.
                    await App.Database.RegistroSession(new Session
                    {
                        idUsuario = _SessionList[0].idUsuario.ToString(),
                        ciUsuario = _SessionList[0].ciUsuario,
                        ciPwd = _SessionList[0].txClave,
                        txDescripcion = _SessionList[0].txDescripcion,
                        TxEmail = _SessionList[0].txEmail
                    });
                    // MainPage is given "0" where driver pages pass a driver's identification.
                    await Navigation.PushModalAsync(new MainPage("0"));
                }
                else
                {
                    await DisplayAlert("Aviso", "Usuario o contraseña incorrectos.", "Cerrar");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Cerrar");
            }
            finally
            {
                // The finally block hides the spinner on every path: a wrong login, a successful
                // one and an exception.
                Activity.IsRunning = false;
                Activity.IsVisible = false;
            }
        }
    }
}
