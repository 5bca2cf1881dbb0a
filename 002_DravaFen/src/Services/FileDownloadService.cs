/*
 * Downloads a URI to a file in 80 KB chunks and reports through three events. ProgressChanged
 * gives a whole percentage when the response states its length. DownloadFailed gives the exception
 * message for network, file and cancellation errors. DownloadCompleted gives the path once the
 * whole body is written.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;

namespace DravaFen.Services
{
    class FileDownloadService
    {
        public event EventHandler<string> DownloadFailed;
        public event EventHandler<string> DownloadCompleted;
        public event EventHandler<int> ProgressChanged;

        /// <summary>
        /// Downloads the file to the path, reporting the percentage done when the size is known;
        /// completion gives the path, failure the reason.
        /// </summary>
        public async Task DownloadAsync(Uri source, string path)
        {
            try
            {
                using HttpClient client = new();
                using HttpResponseMessage response = await client.GetAsync(source, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                long? length = response.Content.Headers.ContentLength;
                await using Stream input = await response.Content.ReadAsStreamAsync();
                await using FileStream output = File.Create(path);
                byte[] buffer = new byte[81920];
                long done = 0;
                int read;
                while ((read = await input.ReadAsync(buffer)) > 0)
                {
                    await output.WriteAsync(buffer.AsMemory(0, read));
                    done += read;
                    if (length > 0)
                    {
                        // Multiplying before dividing keeps the integer result exact enough:
                        // 40,000 of 160,000 bytes gives 4,000,000 / 160,000 = 25. A missing or
                        // zero length skips progress entirely.
                        ProgressChanged?.Invoke(this, (int)(done * 100 / length.Value));
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException or IOException or UnauthorizedAccessException or TaskCanceledException)
            {
                DownloadFailed?.Invoke(this, e.Message);
                return;
            }
            // Reached only when nothing was caught, because the catch block returns.
            DownloadCompleted?.Invoke(this, path);
        }
    }
}
