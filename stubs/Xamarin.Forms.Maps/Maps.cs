// Stand-in for Xamarin.Forms.Maps: a map view that keeps its pins, circles and the region it was moved to.
// The geocoder finds no address (no geocoding service here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public double Latitude { get; }
        public double Longitude { get; }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");
    }

    public struct Distance
    {
        public double Meters { get; }
        public Distance(double meters) { Meters = meters; }
        public static Distance FromKilometers(double km) => new Distance(km * 1000);
    }

    public sealed class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan { Center = center, Radius = radius };
    }

    public enum PinType { Generic, Place, SavedPin, SearchResult }
    public enum MapType { Street, Satellite, Hybrid }

    public class Pin : Element
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public abstract class MapElement : Element
    {
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class Circle : MapElement
    {
        public Position Center { get; set; }
        public Distance Radius { get; set; }
        public Color FillColor { get; set; }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
        public IList<MapElement> MapElements { get; } = new List<MapElement>();
        public bool IsShowingUser { get; set; }
        public MapType MapType { get; set; }
        public MapSpan VisibleRegion { get; private set; }
        /// <summary>
        /// Here VisibleRegion takes the span at once. In Xamarin.Forms.Maps, MoveToRegion only asks
        /// the native map to move, and VisibleRegion is set later by the platform renderer, so it
        /// can lag behind or still be null.
        /// </summary>
        public void MoveToRegion(MapSpan span) { VisibleRegion = span; }
    }

    public class Geocoder
    {
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position) => Task.FromResult(Enumerable.Empty<string>());
    }
}
