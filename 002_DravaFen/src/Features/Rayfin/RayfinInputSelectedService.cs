/*
 * Pauses or resumes Rayfin detection from three inputs: whether the priority video's input monitor
 * has a Rayfin RTSP input selected, whether that input reports itself started, and the global
 * detection setting. It re-attaches its handlers each time the priority video changes, so only the
 * current priority video's monitor and input feed the two flags. Every change ends in
 * UpdateDetection.
 */
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.ComponentModel;

namespace DravaFen.Features.Rayfin
{
    public class RayfinInputSelectedService
    {
        #region Members
        #region Services
        readonly PriorityVideoService priorityVideoService;
        readonly RayfinDetectionService rayfinDetection;
        readonly GlobalSettingsVM globalSettings;
     
        #endregion
        /// <summary>
        /// Starts true, so detection can run before any input monitor reports a selection.
        /// </summary>
        bool isRayfinSelected = true;
        bool isRayfinStarted;

        public RayfinInputSelectedService(PriorityVideoService priorityVideoService, RayfinDetectionService rayfinDetection, GlobalSettingsVM globalSettings)
        {
            this.priorityVideoService = priorityVideoService;
            this.rayfinDetection = rayfinDetection;
            this.globalSettings = globalSettings;
            // Nothing is followed until PriorityVideo first changes; the UpdateDetection call
            // below sets detection from the starting flags and the setting.
            priorityVideoService.PropertyChanged += PriorityVideoService_PropertyChanged;
            globalSettings.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(GlobalSettingsVM.RayfinDetectionEnabled)) UpdateDetection();
            };
            UpdateDetection();
        }

        /// <summary>
        /// Detection searches while the priority video shows the Rayfin input (or, from the start, no input yet)
        /// and no camera is started on it, where the "Rayfin detection" setting is on.
        /// </summary>
        private void RayfinInput_IsStartedChanged(object? sender, bool? e)
        {
            // A null started state counts as not started.
            isRayfinStarted = e == true;
            UpdateDetection();
        }
        private void InputMonitor_SelectedInputTypeChanged(object? sender, IPreviewInputVM e)
        {
            // Any input other than a Rayfin RTSP input, null included, counts as not selected.
            isRayfinSelected = e is RayfinRTSPInputVM;
            UpdateDetection();
        }
        /// <summary>
        /// Follows the input monitor and the Rayfin input of the video that has priority now.
        /// </summary>
        private void PriorityVideoService_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(PriorityVideoService.PriorityVideo))
            {
                return;
            }

            // Every video is detached first, the new priority one included, so the attach below
            // never subscribes a handler twice.
            foreach (PriorityVideo video in priorityVideoService.Videos)
            {
                Follow(video, false);
            }

            Follow(priorityVideoService.PriorityVideo, true);
        }

        /// <summary>
        /// A video may lack its input monitor or Rayfin service, as PriorityVideo says.
        /// </summary>
        private void Follow(PriorityVideo? video, bool follow)
        {
            if (video?.InputMonitorService is InputMonitorService monitor)
            {
                // Removing a handler that isn't attached has no effect, so this also works for
                // videos that were never followed.
                monitor.SelectedInputTypeChanged -= InputMonitor_SelectedInputTypeChanged;
                if (follow)
                {
                    monitor.SelectedInputTypeChanged += InputMonitor_SelectedInputTypeChanged;
                }
            }

            if (video?.RayfinService?.RayfinInput is RayfinRTSPInputVM input)
            {
                input.IsStartedChanged -= RayfinInput_IsStartedChanged;
                if (follow)
                {
                    input.IsStartedChanged += RayfinInput_IsStartedChanged;
                    // The started flag is taken from the newly followed input at once, rather than
                    // waiting for its next change.
                    isRayfinStarted = input.IsStarted == true;
                }
            }
        }

        private void UpdateDetection()
        {
            // Detection resumes only when all three conditions hold; a started Rayfin input pauses
            // it even with the setting on.
            if (isRayfinSelected && !isRayfinStarted && globalSettings.RayfinDetectionEnabled)
            {
                rayfinDetection.Resume();
            }
            else
            {
                rayfinDetection.Pause();
            }
        }
        #endregion
    }
}
