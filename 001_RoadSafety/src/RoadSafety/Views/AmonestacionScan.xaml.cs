using Xamarin.Forms;

namespace RoadSafety.Views
{
    public partial class AmonestacionScan : ContentPage
    {
        public AmonestacionScan()
        {
        }
    }
}
