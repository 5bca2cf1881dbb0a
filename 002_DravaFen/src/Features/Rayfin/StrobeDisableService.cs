using DravaFen.Pages;
using SymeBex.FenreRia;
using SymeBex.FenreRia.Services;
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
