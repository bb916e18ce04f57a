// Stand-in for Plugin.Media (Xam.Plugin.Media): the phone's camera is always there and takes a small blank
// JPEG, saved under the phone's data folder (SYSADEX_PHONE_DATA, default ./phone-data) at Directory/Name.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        // An 8x8 white grayscale JPEG.
        private const string BlankJpeg =
            "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDABALDA4MChAODQ4SERATGCgaGBYWGDEjJR0oOjM9PDkzODdASFxOQERXRTc4UG1RV19iZ2hnPk1xeXBkeFxlZ2P/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAB//EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AQH//2Q==";

        /// <summary>
        /// Always true in this stub, unlike the plugin, which reports whether the device actually
        /// has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// This stub opens no camera screen and never returns null for a cancelled capture, unlike
        /// the plugin; it writes a fixed blank JPEG straight to disk and returns it.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = Environment.GetEnvironmentVariable("SYSADEX_PHONE_DATA");
            var directory = Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(folder) ? "phone-data" : folder), options.Directory ?? "");
            var path = Path.Combine(directory, options.Name ?? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
            Directory.CreateDirectory(directory);
            File.WriteAllBytes(path, Convert.FromBase64String(BlankJpeg));
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        private bool disposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(MediaFile));
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
