using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Services;
using System;
using System.Collections.Generic;
namespace DravaFen.Features.Rayfin
{
    public class RayfinRomService : ObservableObject
    {
        // Constants
        private const string RomFolder = "SoldeNiaSoftwareUpdate/Rom";
        private const string VersionNumberPattern = @"(\d+)\.(\d+)\.(\d+)(?:\.(\d+))?";

        // Services
        private readonly string container = Config.S3Bucket;
        /// <summary>
        /// Used as the default when no version can be read.
        /// </summary>
        private readonly SoldeNiaVersion defaultVersion = new SoldeNiaVersion();
        private readonly IDialogService dialog;
        private readonly IDispatcher dispatcher;
        private readonly EnvironmentService envService;

        // Version fields
        private readonly SoldeNiaVersion myVersion;
        private string currentVersion;

        // UI State
        private int downloadProgress;
        /// <summary>
        /// Download state and progress are exposed read only below; only this class changes them.
        /// </summary>
        private RelayCommand downloadRomCmd;
        private bool hasDownloadFailed;
        private bool isDownloading;
        private bool isUpdateAvailable;

        private string latestVersion;

        // Events
        public event EventHandler<SoldeNiaVersion> NewRomAvailable;

        public bool IsDownloading => isDownloading;

        /// <summary>
        /// Keyed by a name and a version pair, each mapped to a matching firmware version.
        /// </summary>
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
