/*
 * Finds the newest camera ROM in a cloud store, compares it with the newest ROM already in a local
 * folder, and downloads a newer one into that folder. FindLatestRomAsync must run first: it sets
 * RomDirectory, the current version and the store key of the newest ROM. Only after that can
 * IsUpdateAvailable turn true and enable DownloadRomCmd. Versions come from file and key names
 * through VersionOf and are ordered as number tuples. State lives in fields and is announced
 * through Changed, which raises PropertyChanged on the dispatcher.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;
namespace DravaFen.Features.Rayfin
{
    public class RayfinRomService : ObservableObject
    {
        // Constants
        private const string RomFolder = "SoldeNiaSoftwareUpdate/Rom";
        /// <summary>
        /// Matches three or four dot-separated numbers anywhere in a name; the first match counts,
        /// and a missing fourth number reads as 0.
        /// </summary>
        private const string VersionNumberPattern = @"(\d+)\.(\d+)\.(\d+)(?:\.(\d+))?";

        // Services
        private readonly string container = Config.S3Bucket;
        private readonly SoldeNiaVersion defaultVersion = new SoldeNiaVersion();
        private readonly IDialogService dialog;
        private readonly IDispatcher dispatcher;
        private readonly EnvironmentService envService;

        // Version fields
        private readonly SoldeNiaVersion myVersion;
        private string currentVersion;

        // UI State
        private int downloadProgress;
        private RelayCommand downloadRomCmd;
        private bool hasDownloadFailed;
        private bool isDownloading;
        private bool isUpdateAvailable;

        private string latestVersion;

        private readonly HttpClient client = new();
        private string latestKey;

        // Events
        public event EventHandler<SoldeNiaVersion> NewRomAvailable;

        public RayfinRomService(IDialogService dialog, IDispatcher dispatcher)
        {
            this.dialog = dialog;
            this.dispatcher = dispatcher;
            // Enabled only after a search found a newer ROM and while no download runs, which also
            // means RomDirectory and latestKey are set.
            downloadRomCmd = new RelayCommand(async () => await DownloadRomAsync(), () => IsUpdateAvailable && !IsDownloading);
        }

        /// <summary>
        /// The folder the ROMs are downloaded to.
        /// </summary>
        public DirectoryInfo RomDirectory { get; private set; }

        /// <summary>
        /// The newest ROM in the folder; null when it holds none.
        /// </summary>
        public FileInfo RomFile => RomDirectory?.Exists == true ? RomDirectory.GetFiles().Where(f => VersionOf(f.Name) != null).MaxBy(f => Order(VersionOf(f.Name))) : null;

        /// <summary>
        /// Lists the ROMs of the cloud store (an S3 bucket at Config.S3Bucket) and compares the newest with the
        /// newest in the folder given: a newer one can be downloaded there.
        /// </summary>
        public async Task FindLatestRomAsync(DirectoryInfo romDirectory)
        {
            // Set before reading RomFile, which looks in this folder.
            RomDirectory = romDirectory;
            currentVersion = VersionOf(RomFile?.Name)?.ToString();
            try
            {
                // list-type=2 asks for an S3 ListObjectsV2 listing of the keys under the ROM
                // prefix, returned as XML.
                XDocument listing = XDocument.Parse(await client.GetStringAsync($"{container}?list-type=2&prefix={RomFolder}/"));
                // LocalName ignores the listing's XML namespace; keys without a version are
                // skipped, and an empty listing leaves latestKey null.
                latestKey = listing.Descendants().Where(e => e.Name.LocalName == "Key" && VersionOf(e.Value) != null).Select(e => e.Value).MaxBy(key => Order(VersionOf(key)));
            }
            catch (Exception e) when (e is HttpRequestException or InvalidOperationException or TaskCanceledException or System.Xml.XmlException)
            {
                // Only these failures are caught; they are logged as a warning and leave the
                // earlier results and flags as they were.
                SoldeNia.WPF.Infrastructure.Logging.SoldeNiaLogger.Instance.LogEvent(SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogCategory.AppEvent, SoldeNia.WPF.Infrastructure.Logging.Data.SoldeNiaLogSeverity.Warning, $"Rayfin ROM store: {e.Message}");
                return;
            }

            SoldeNiaVersion latest = VersionOf(latestKey);
            latestVersion = latest?.ToString();
            // Without a ROM in the folder, the comparison is against defaultVersion. Tuples
            // compare field by field as numbers, so 2.10.0 is newer than 2.9.5.
            isUpdateAvailable = latest != null && Order(latest).CompareTo(Order(VersionOf(currentVersion) ?? defaultVersion)) > 0;
            Changed(nameof(CurrentVersion), nameof(LatestVersion), nameof(IsUpdateAvailable));
            if (isUpdateAvailable)
            {
                // Raised only when the store holds a newer ROM, after the properties are
                // announced.
                NewRomAvailable?.Invoke(this, latest);
            }
        }

        /// <summary>
        /// Downloads the newest ROM of the store into the folder, telling the progress in percent; a failed
        /// download leaves no file behind.
        /// </summary>
        private async Task DownloadRomAsync()
        {
            isDownloading = true;
            hasDownloadFailed = false;
            downloadProgress = 0;
            Changed(nameof(IsDownloading), nameof(HasDownloadFailed), nameof(DownloadProgress));
            // Keeps the last segment of the key as the file name, so a key ending in
            // "/x_3.0.0.rom" saves as x_3.0.0.rom.
            var rom = new FileInfo(Path.Combine(RomDirectory.FullName, Path.GetFileName(latestKey)));
            var download = new FileDownloadService();
            download.ProgressChanged += (s, percent) =>
            {
                downloadProgress = percent;
                Changed(nameof(DownloadProgress));
            };
            download.DownloadCompleted += (s, file) =>
            {
                // Completion sets the fields but announces nothing itself; the Changed call after
                // the await does that.
                downloadProgress = 100;
                currentVersion = latestVersion;
                isUpdateAvailable = false;
            };
            download.DownloadFailed += (s, reason) =>
            {
                // The partly written file is removed, so RomFile won't pick it up; FileInfo.Delete
                // does nothing when the file is absent.
                rom.Delete();
                hasDownloadFailed = true;
                if (dialog != null)
                {
                    ShowError($"The ROM could not be downloaded: {reason}");
                }
            };
            // Create does nothing when the folder already exists.
            RomDirectory.Create();
            // The URL is the store address followed by the key as listed.
            await download.DownloadAsync(new Uri($"{container}{latestKey}"), rom.FullName);

            isDownloading = false;
            // Announced together once the download ends, whether it succeeded or failed.
            Changed(nameof(IsDownloading), nameof(HasDownloadFailed), nameof(DownloadProgress), nameof(CurrentVersion), nameof(IsUpdateAvailable));
        }

        /// <summary>
        /// The version a ROM's name holds ("rayfin_2.3.1.rom"); null when it holds none.
        /// </summary>
        private static SoldeNiaVersion VersionOf(string name)
        {
            Match match = Regex.Match(name ?? string.Empty, VersionNumberPattern);
            return match.Success
                ? new SoldeNiaVersion(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value), match.Groups[4].Success ? int.Parse(match.Groups[4].Value) : 0)
                : null;
        }

        /// <summary>
        /// Turns a version into a tuple for ordering; RomFile, the latest-key search and the update
        /// check all compare through it.
        /// </summary>
        private static (int, int, int, int) Order(SoldeNiaVersion version) => (version.Major, version.Minor, version.Build, version.Revision);

        /// <summary>
        /// Apart from the download, so that only a message shown needs WPF.
        /// </summary>
        private void ShowError(string message)
        {
            dialog.ShowDialog(message, "Rayfin ROM", MessageBoxButton.OK);
        }

        private void Changed(params string[] names)
        {
            // Bindings are told through the dispatcher, whichever thread changed the fields.
            dispatcher.Invoke(() =>
            {
                foreach (string name in names)
                {
                    RaisePropertyChanged(name);
                }
            });
        }

        public bool IsDownloading => isDownloading;

        public Dictionary<(string, SoldeNiaVersion), SoldeNiaVersion> MatchedRayfinVersion { get; }


        #region Properties

        public bool HasDownloadFailed => hasDownloadFailed;

        public bool IsUpdateAvailable => isUpdateAvailable;

        public string LatestVersion => latestVersion;

        // Commands
        public RelayCommand DownloadRomCmd => downloadRomCmd;

        public string CurrentVersion => currentVersion;

        public int DownloadProgress => downloadProgress;
        #endregion
    }
}
