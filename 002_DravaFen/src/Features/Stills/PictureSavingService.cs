/*
 * Writes image bytes to a file on a worker task, with the tags the ExifService holds plus the time
 * source's capture time. PictureSaved is raised with the resulting file.
 */
using ExifLibrary;
using SoldeNia.Core.Enums;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace DravaFen.Features.Stills
{
    public class PictureSavingService : IAsyncPictureSaver
    {
        public ExifService ExifService { get; }
        public event EventHandler<FileInfo> PictureSaved;

        private readonly PathService pathService;
        private readonly ITimeSourceService timeSourceService;
        /// <summary>
        /// In milliseconds. WaitAsync throws a TimeoutException after 5 s, but it does not cancel
        /// the write task.
        /// </summary>
        private const int Timeout = 5000;

        public PictureSavingService(ExifService exifService, ITimeSourceService timeSourceService)
        {
            ExifService = exifService;
            this.timeSourceService = timeSourceService;
        }

        /// <summary>
        /// Writes the picture with the EXIF tags that are set now and the time source's time; a
        /// write that takes longer than the timeout fails.
        /// </summary>
        public async Task<FileInfo> SavePictureAsync(byte[] picture, string path)
        {
            Dictionary<ExifTag, object> tags = ExifService.GetTags();
            // Replaces any DateTimeOriginal that the ExifService returned.
            tags[ExifTag.DateTimeOriginal] = timeSourceService.Now();
            await Task.Run(() =>
            {
                // Creates the target folder and its parents, so a first save into a new template
                // folder succeeds.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using var image = ImageFile.FromStream(new MemoryStream(picture));
                foreach (var tag in tags)
                {
                    image.Properties[tag.Key] = tag.Value;
                }
                image.Save(path);
            }).WaitAsync(TimeSpan.FromMilliseconds(Timeout));
            var file = new FileInfo(path);
            // Raised only after a write that finished within the timeout; on an error or a timeout
            // the exception reaches the caller instead.
            PictureSaved?.Invoke(this, file);
            return file;
        }
    }
}
