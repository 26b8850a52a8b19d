// Stand-in for Xamarin.Essentials: the device's browser, identity, permissions and GPS. The host (or a test)
// gives the input: the GPS returns the position set, permissions answer Granted unless told otherwise,
// Browser.OpenAsync records the address it was asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static readonly List<string> Opened = new List<string>();
        public static Task OpenAsync(string uri, BrowserLaunchMode mode) { Opened.Add(uri); return Task.CompletedTask; }
    }

    public sealed class DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static string Model => "RoadSafety Host";
        public static string Manufacturer => "stubs";
        public static string Name => Environment.MachineName;
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => Environment.OSVersion.Version.ToString();
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        /// <summary>What the user answers to every permission (the host or a test may change it).</summary>
        public static PermissionStatus Answer { get; set; } = PermissionStatus.Granted;
        public abstract class BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(Answer);
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(Answer);
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        /// <summary>Great-circle (haversine) distance between two positions.</summary>
        public static double CalculateDistance(Location a, Location b, DistanceUnits units)
        {
            double rad(double d) => d * Math.PI / 180;
            double h = Math.Pow(Math.Sin(rad(b.Latitude - a.Latitude) / 2), 2)
                + Math.Cos(rad(a.Latitude)) * Math.Cos(rad(b.Latitude)) * Math.Pow(Math.Sin(rad(b.Longitude - a.Longitude) / 2), 2);
            double km = 2 * 6371.0 * Math.Asin(Math.Sqrt(h));
            return units == DistanceUnits.Kilometers ? km : km / 1.609344;
        }
    }

    public static class Geolocation
    {
        /// <summary>The position the device's GPS reads (set by the host); null while it has none.</summary>
        public static Location Position { get; set; }
        public static Task<Location> GetLocationAsync() => Task.FromResult(Position);
    }

    public class FeatureNotSupportedException : NotSupportedException { }
    public class FeatureNotEnabledException : InvalidOperationException { }
    public class PermissionException : UnauthorizedAccessException { }
}
