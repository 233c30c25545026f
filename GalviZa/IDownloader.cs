/*
 * Declares an asynchronous download from a URL into a folder, plus an event carrying
 * DownloadEventArgs.
 */
using System;
using System.Threading.Tasks;
using GalviZa;

public interface IDownloader
{
    Task DownloadFile(string url, string folder);
    event EventHandler<DownloadEventArgs> OnFileDownloaded;
}
