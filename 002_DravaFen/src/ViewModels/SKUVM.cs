namespace DravaFen.ViewModels {
	using DravaFen.Services;
	using GalaSoft.MvvmLight;
	using SoldeNia.WPF.Infrastructure.Licensing;
	using SoldeNia.WPF.Infrastructure.Logging;
	using SoldeNia.WPF.Infrastructure.Versioning;
	using System;

	/// <summary>
	/// Provides extra information regarding SoldeNia-licensed builds. 
	/// </summary>
	/// <seealso cref="GalaSoft.MvvmLight.ObservableObject" />
	public class SKUVM : ObservableObject
    {
        /// <summary>
        /// License-derived flags and product details are kept in private fields and exposed
        /// read-only.
        /// </summary>
        private bool allowEdgeStreaming;
        private bool allowEdgeInput;

        private bool isValidLaunchCode;

        private string applicationTitle;

        private string applicationIdentity;

        private string displayVersion;

        private string layout;

        private string manualFilename;

        /// <summary>
        /// The number of channels granted by the license.
        /// </summary>
        private int numberOfChannels;

        private SoldeNiaVersion version;

        /// <summary>
        /// The source of the license data behind these values.
        /// </summary>
        private readonly LicenseService licenseService;

        public SKUVM(LicenseService licenseService)
        {
            this.licenseService = licenseService;
            System.Version assemblyVersion = typeof(SKUVM).Assembly.GetName().Version;
            this.version = new SoldeNiaVersion(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build, assemblyVersion.Revision);
            this.displayVersion = this.version.ToString();
            this.applicationTitle = SKUService.ApplicationTitle;
            this.manualFilename = SKUService.ManualFilename;
            licenseService.LicenseChanged += (s, e) => this.ReadLicense();
            this.ReadLicense();
        }

        /// <summary>
        /// Whether the overlay shows: the edition must offer it and the settings ask for it.
        /// </summary>
        public bool ShowOverlay { get; private set; }

        public void SetShowOverlay(bool show)
        {
            this.ShowOverlay = show && SKUService.ShowOverlay;
            this.RaisePropertyChanged(nameof(ShowOverlay));
        }

        private void ReadLicense()
        {
            this.isValidLaunchCode = this.licenseService.IsValidLaunchCode;
            this.numberOfChannels = this.licenseService.NumberOfChannels;
            this.allowEdgeStreaming = this.licenseService.AllowEdgeStreaming;
            this.RaisePropertyChanged(nameof(IsValidLaunchCode));
            this.RaisePropertyChanged(nameof(NumberOfChannels));
            this.RaisePropertyChanged(nameof(AllowEdgeStreaming));
        }

        /// <summary>
        /// Indicates whether the license header is valid.
        /// </summary>
        public bool IsValidLaunchCode => this.isValidLaunchCode;

        /// <summary>
        /// Indicates the number of streaming channels that this license provides for.
        /// </summary>
        public int NumberOfChannels => this.numberOfChannels;

        /// <summary>
        /// Indicates the type of channel layout the app will open with.
        /// </summary>
        public string Layout => this.layout;

        /// <summary>
        /// The name of the application that is also printed on the splash screen.
        /// </summary>
        public string ApplicationTitle => this.applicationTitle;

        /// <summary>
        /// A string version of the version number for the splash screen.
        /// </summary>
        public string DisplayVersion => this.displayVersion;

        /// <summary>
        /// A unique string that identifies this product and revision.
        /// </summary>
        public string ApplicationIdentity => this.applicationIdentity;

        /// <summary>
        /// The current version number.
        /// </summary>
        public SoldeNiaVersion Version => this.version;

        /// <summary>
        /// Indicates the license supports edge streaming.
        /// </summary>
        public bool AllowEdgeStreaming => this.allowEdgeStreaming;

        /// <summary>
        /// The filename to the product manual, if present.
        /// </summary>
        public string ManualFilename => this.manualFilename;
	}
}
