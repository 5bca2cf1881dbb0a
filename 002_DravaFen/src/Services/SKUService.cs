/*
 * Fixed feature switches and branding values for this build. Every member is a static property
 * returning a constant, so a feature is switched by changing its value here and rebuilding.
 * Nothing here reads configuration at run time.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;

namespace DravaFen.Services
{
    public static class SKUService 
    {
        public static bool ShowEventing => true;
        public static bool ShowScreenCapture => true;
        public static bool ShowUpdateButton => true;
        public static bool ShowEdgeDefault => true;
        public static bool ShowSignIn => true;
        public static bool IsAudioEnabled => true;
        public static bool ShowLocalMediaCapture => true;
        public static bool ShowChannelSyncButton => true;
        public static bool ShowRayfinOnly => false;
        /// <summary>
        /// ApplicationTitle and ApplicationAbbrev are plain display strings. ManualFilename is a
        /// bare file name, with no folder.
        /// </summary>
        public static string ApplicationTitle => "SoldeNia DVR+";
        public static bool ShowDataLog => true;
        public static bool ShowVideoSync => false;
        /// <summary>
        /// Both accent colours are built from RGB bytes: 0x70, 0xC2, 0xD7 is red 112, green 194,
        /// blue 215.
        /// </summary>
        public static Color AccentLightColor => Color.FromRgb(0x70, 0xC2, 0xD7);
        public static bool ShowOrphie => true;
        public static bool ShowBlackbox => true;
        public static bool IsRDIEnabled => true;
        public static bool HasGPU_h264 => false;
        /// <summary>
        /// A constant count of one, fixed at build time.
        /// </summary>
        public static int NumberOfInputs => 1;
        public static bool ShowVideoOutput => true;
        public static string Container => "prirabexo";
        public static Color AccentColor => Color.FromRgb(0x33, 0xBD, 0xCC);
        public static bool ShowRTSPOutput => true;
        public static bool ShowDivePlan => false;
        public static bool ShowAdminSettings => true;
        public static bool ShowMonitorOutput => true;
        public static bool SkipActivation => true;
        public static bool UseProfiles => false;
        /// <summary>
        /// Initialised once from a collection expression, so every read returns the same collection
        /// of 26 unsigned values.
        /// </summary>
        public static IEnumerable<uint> CodemeterProductCode { get; } = 
        [
            151000U,
            151001U,
            151002U,
            151003U,
            151004U,
            151005U,
            151006U,
            151007U,
            151008U,
            8000249U,
            8000250U,
            8000251U,
            8000252U,
            8000253U,
            8000254U,
            8000255U,
            8000256U,
            8000257U,
            16167322U,
            16167323U,
            16167324U,
            16167325U,
            16167326U,
            16167327U,
            16167328U,
            17019880U
        ];
        public static bool ShowSeaView => false;
        public static bool AllowOnlyRentalAssets => false;
        public static string ManualFilename => "DVR+ Manual.pdf";
        public static bool ShowEyeball => false;
        public static bool ShowRayfin => true;
        public static bool IsTimecodeEnabled => false;
        public static bool UseLocalAPI => false;
        public static bool ShowOverlay => true;
        public static bool ShowDataOutput => true;
        public static bool ShowGallery => true;
        public static bool RequiresStreamValidationOrEdgeLicense => false;
        public static bool UseCodeMeter => true;
        public static string ApplicationAbbrev => "DVR+";
        public static bool ShowDataInput => true;
        public static bool ShowInspection => true;
        public static bool ShowNamedData => true;
        public static bool ShowNetworkFactor => false;
        public static bool ShowPresets => false;
        public static bool ShowAudioChat => true;
        public static bool ShowStreaming => true;
    }
}
