/*
 * Downloads a URL into a folder under the app's personal documents path and reports the outcome
 * through OnFileDownloaded, true on success and false on failure. The assembly attribute registers
 * the class with the Xamarin.Forms DependencyService as an IDownloader. The target path is stored
 * in Utilities.downloadedFile before the transfer starts.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using GalviZa.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidDownloader))]
namespace GalviZa.Droid
{
    public class AndroidDownloader : IDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public async Task DownloadFile(string url, string folder)
        {
            var file = System.IO.Path.Combine(System.Environment
                .GetFolderPath(System.Environment.SpecialFolder.MyDocuments), folder);
            // Creates the folder, along with any missing parent folders, on first use.
            if (!System.IO.Directory.Exists(file))
            {
                System.IO.Directory.CreateDirectory(file);
            }
            try
            {
                var webClient = new WebClient();
                webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Completed);

                // Backslashes become slashes so that GetFileName, which splits on '/' here, finds
                // the last segment: x\docs\a.pdf becomes x/docs/a.pdf and yields a.pdf.
                url = url.Replace("\\", "/");

                var FileName = System.IO.Path.GetFileName(url);


                Utilities.downloadedFile = System.IO.Path.Combine(file, FileName);
                Utilities.downloadedFile = Utilities.downloadedFile.Replace("\\", "/");

                await webClient.DownloadFileTaskAsync(new Uri(url), Utilities.downloadedFile);

            }
            catch (Exception ex)
            {
                // A failed download (WebException) has already been reported by Completed.
                if (OnFileDownloaded != null && !(ex is WebException))
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false));
                }
            }
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // An error raises false once and returns; without an error, true is raised.
            if (e.Error != null)
            {
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false));
                    return;
                }
            }

            if (OnFileDownloaded != null)
            {
                OnFileDownloaded(this, new DownloadEventArgs(true));
            }
        }
    }
}
