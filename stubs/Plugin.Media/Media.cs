// Stand-in for Plugin.Media (Xam.Plugin.Media): the camera returns the photo file the host gave
// (none given: the user cancelled); it can be made unavailable.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CustomPhotoSize { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public string Path { get; }
        public MediaFile(string path) { Path = path; }
        bool disposed;
        public Stream GetStream() => disposed ? throw new ObjectDisposedException(Path) : File.OpenRead(Path);
        public void Dispose() => disposed = true;
    }
}

namespace Plugin.Media
{
    public sealed class Camera
    {
        public bool IsCameraAvailable { get; set; } = true;
        public bool IsTakePhotoSupported => true;
        /// <summary>The picture the user takes next; null when the user cancels.</summary>
        public string NextPhoto { get; set; }
        public Task<bool> Initialize() => Task.FromResult(true);
        /// <summary>
        /// The options are ignored in this stub; the real plugin applies the photo size and album
        /// saving they ask for.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var file = NextPhoto == null ? null : new MediaFile(NextPhoto);
            NextPhoto = null;
            return Task.FromResult(file);
        }
    }

    public static class CrossMedia
    {
        public static Camera Current { get; } = new Camera();
    }
}
