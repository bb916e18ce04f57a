// Stand-in for the Android head's IDownloader: downloads a file over HTTP into the phone's data folder.
using SysaDex.Portable;

namespace SysaDex.PhoneHost
{
    public sealed class Downloader : IDownloader
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly UiThread ui;

        public Downloader(UiThread ui)
        {
            this.ui = ui;
        }

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        /// <summary>
        /// Starts the download into data/folder/newfile (the URL's file name when newfile is empty)
        /// and returns that path; OnFileDownloaded tells, on the UI thread, whether it was saved.
        /// </summary>
        public string DownloadFile(string url, string folder, string newfile = "")
        {
            var data = Environment.GetEnvironmentVariable("SYSADEX_PHONE_DATA");
            var directory = Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(data) ? "phone-data" : data), folder);
            var path = Path.Combine(directory, string.IsNullOrEmpty(newfile) ? Path.GetFileName(new Uri(url).LocalPath) : newfile);
            Interlocked.Increment(ref ui.Background);
            Task.Run(async () =>
            {
                var saved = false;
                try
                {
                    var bytes = await Http.GetByteArrayAsync(url);
                    Directory.CreateDirectory(directory);
                    await File.WriteAllBytesAsync(path, bytes);
                    saved = true;
                    Phone.Out("download: saved " + path);
                }
                catch (Exception ex)
                {
                    Phone.Out("download: failed " + url + " (" + Screen.Clean(ex.Message) + ")");
                }
                ui.Post(_ =>
                {
                    Interlocked.Decrement(ref ui.Background);
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(saved));
                }, null);
            });
            return path;
        }
    }
}
