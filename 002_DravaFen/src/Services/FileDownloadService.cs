using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;

namespace DravaFen.Services
{
    /// <summary>
    /// Reports a file download through events: progress as an int, completion and failure as
    /// strings.
    /// </summary>
    class FileDownloadService
    {
        public event EventHandler<string> DownloadFailed;
        public event EventHandler<string> DownloadCompleted;
        public event EventHandler<int> ProgressChanged;
    }
}
