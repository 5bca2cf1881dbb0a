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
    /// <summary>
    /// Saves pictures asynchronously and raises PictureSaved with the written file.
    /// </summary>
    public class PictureSavingService : IAsyncPictureSaver
    {
        public ExifService ExifService { get; }
        public event EventHandler<FileInfo> PictureSaved;

        private readonly PathService pathService;
        private readonly ITimeSourceService timeSourceService;
        /// <summary>
        /// In milliseconds: 5000 is five seconds.
        /// </summary>
        private const int Timeout = 5000;
    }
}
