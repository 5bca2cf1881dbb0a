/*
 * Switches the LED strobe off when the input monitor selects any input other than a Rayfin RTSP
 * one. The constructor subscribes to that event, so this holds from construction on.
 */
using DravaFen.Pages;
using SymeBex.FenreRia;
using SymeBex.FenreRia.Services;
using System.Windows;

namespace DravaFen.Features.Rayfin
{
    public class StrobeDisableService
    {
        private readonly InputMonitorService inputMonitorService;
        private LEDSettingsVM? ledSettings;

        public StrobeDisableService(InputMonitorService inputMonitorService, LEDSettingsVM? ledSettings)
        {
            this.inputMonitorService = inputMonitorService;
            this.ledSettings = ledSettings;
            inputMonitorService.SelectedInputTypeChanged += InputMonitorService_SelectedInputTypeChanged;
        }

        /// <summary>
        /// The strobe lights stills of the Rayfin input: selecting any other input switches it off.
        /// </summary>
        private void InputMonitorService_SelectedInputTypeChanged(object? sender, SymeBex.FenreRia.Interfaces.IPreviewInputVM e)
        {
            // Comparing to true lets a null ledSettings skip the call, so with no LED settings
            // nothing happens.
            if (e is not RayfinRTSPInputVM && ledSettings?.IsStrobeEnabled == true)
            {
                ledSettings.SetStrobeCmd.Execute(false);
            }
        }
    }
}
