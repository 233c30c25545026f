/*
 * Event data telling whether a download finished with the file saved.
 */
using System;

namespace GalviZa
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
