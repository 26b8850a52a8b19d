using Xamarin.Essentials;
using Xunit;

namespace RoadSafety.Tests
{
    public class InicioTests
    {
        [Fact]
        public void Inicio_PoliticaDePrivacidadLuegoLogin()
        {
            var host = Dispositivo.Iniciar();
            Assert.Contains("== PoliticaPrivacidadApp ==", host.Screen());

            Assert.Contains("[browser] https://privacy.example/politicadeprivacidad.html", host.Execute("tap BtnVermas"));

            var login = host.Execute("tap BtnDeAcuerdo");
            Assert.Contains("== Login ==", login);
            Assert.Contains("(BtnLoginQR)", login);
            Assert.Contains("(BtnLoginIdent)", login);
            Assert.Contains("(BtnLoginAdmin)", login);
        }
    }
}
