/*
 * Download contract: DownloadFile takes a url, a folder and an optional new file name, defaulting
 * to empty, and returns a string, alongside an OnFileDownloaded event carrying DownloadEventArgs.
 */
using System;

namespace SysaDex.Portable
{
    public interface IDownloader
    {
        string DownloadFile(string url, string folder, string newfile = "");
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
