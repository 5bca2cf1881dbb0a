using DravaFen.FunctionalityLayers;
using DravaFen.Pages;
using DravaFen.Pages.Huevos;
using DravaFen.Pages.Huevos.Activation;
using DravaFen.Stills.Microservices;
using DravaFen.Video;
using SymeBex.DVR.HLS;
using SymeBex.DVR.MediaPuba;
using SymeBex.DVR.Rayfin;
using SymeBex.DVR.SDI.BFDMKV;
using SymeBex.DVR.SDI.FDRaw;
using SymeBex.DVR.SDI.ST2022;
using SymeBex.DVR.SDI.ST2110;
using SymeBex.DVR.SDI.ST2110.Utils;
using SymeBex.DVR.VSR5000Files;
using SymeBex.PTD;
using SymeBex.RouterDrivers.RouterDriverTypes;
using SymeBex.FenreRia;
using SymeBex.FenreRia.Services;
using SymeBex.SubCUI.DiskChart;
using SymeBex.SubCUI.UIUtils;
using SymeBex.SubCUI.WindowManagement;
using SymeBex.SubCUI.WindowManagement.RouterControlWindow;
using SymeBex.SubCUI.WindowManagement.WindowButtonSender;
using System.Windows;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Holds the input monitor service that is supplied once and never replaced, plus LED settings
    /// that may be absent.
    /// </summary>
    public class StrobeDisableService
    {
        private readonly InputMonitorService inputMonitorService;
        /// <summary>
        /// Nullable, so code that reads it must handle the case where no LED settings have been
        /// assigned yet.
        /// </summary>
        private LEDSettingsVM? ledSettings;

    }
}
