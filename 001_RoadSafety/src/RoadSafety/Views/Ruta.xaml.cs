using Xamarin.Forms;

namespace RoadSafety.Views
{
    public partial class Ruta : ContentPage
    {
        public Ruta(string UserDni, int IdRoute)
        {
        }
    }
}
