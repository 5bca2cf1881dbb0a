/*
 * Decides which channel videos are active and which one has priority. AssignPriorityVideos sorts
 * the injected videos by ID, marks the first NumberOfChannels of them active, lists those in
 * ActiveVideos and gives priority to the first. After a first assignment, it runs again through
 * the dispatcher whenever the channel count changes. The service also follows the active previews'
 * started state for IsAnyStarted and turns their previewing on or off together.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DravaFen.Services
{
    public class PriorityVideoService : ObservableObject
    {
        private readonly DravaFen.ViewModels.GlobalSettingsVM globalSettings;
        private readonly SKUVM skuVM;
        private int activeVideosLength = 0;
        private bool isAnyStarted = false;
        private bool isPreviewing;
        private PriorityVideo? priorityVideo;
        private RelayCommand<PriorityVideo>? setPriorityVideoCmd;
        private RelayCommand? toggleIsPreviewingCmd;
        private readonly IEnumerable<PriorityVideo> videos;

        /// <summary>
        /// The videos are those of every channel the program has built, each with its parts. Once
        /// assigned, they are assigned again when the licence's channels change.
        /// </summary>
        public PriorityVideoService(DravaFen.ViewModels.GlobalSettingsVM globalSettings, SKUVM skuVM, IEnumerable<PriorityVideo> videos, IDispatcher dispatcher)
        {
            this.globalSettings = globalSettings;
            this.skuVM = skuVM;
            this.videos = videos;
            skuVM.PropertyChanged += (s, e) =>
            {
                // Videos stays empty until AssignPriorityVideos has run, so a channel-count change
                // before the first assignment is ignored.
                if (e.PropertyName == nameof(SKUVM.NumberOfChannels) && Videos.Length > 0)
                {
                    dispatcher.Invoke(AssignPriorityVideos);
                }
            };
            Videos = Array.Empty<PriorityVideo>();
            ActiveVideos = new ObservableCollection<PriorityVideo>();
            setPriorityVideoCmd = new RelayCommand<PriorityVideo>(SetPriorityVideo);
            toggleIsPreviewingCmd = new RelayCommand(ToggleIsPreviewing);
        }

        public RelayCommand ToggleIsPreviewingCmd => toggleIsPreviewingCmd;
        public RelayCommand<PriorityVideo> SetPriorityVideoCmd => setPriorityVideoCmd;
        public bool IsPreviewing { get => isPreviewing; }
        public int ActiveVideosLength { get => activeVideosLength; }
        public bool IsAnyStarted { get => isAnyStarted; }
        public PriorityVideo? PriorityVideo { get => priorityVideo; }
        public event EventHandler<PriorityVideo?>? PriorityVideoChanged;
        public int SelectedIndex { get; private set; } = -1;
        public PriorityVideo[] Videos { get; private set; }
        public ObservableCollection<PriorityVideo> ActiveVideos { get; }

        /// <summary>
        /// Gives each channel its video, in channel order. The channels the licence grants are active;
        /// the first of them has priority.
        /// </summary>
        public void AssignPriorityVideos()
        {
            Videos = videos.OrderBy(video => video.ID).ToArray();
            ActiveVideos.Clear();
            foreach (PriorityVideo video in Videos)
            {
                // A video is active while fewer than NumberOfChannels videos have been taken. With
                // IDs 1 to 4 and two channels, 1 and 2 become active and 3 and 4 inactive. A count
                // of zero or less leaves every video inactive.
                video.IsActive = ActiveVideos.Count < skuVM.NumberOfChannels;
                if (video.IsActive)
                {
                    ActiveVideos.Add(video);
                    // FollowPreview removes its handler before adding it, so repeated assignments
                    // don't subscribe the same preview twice.
                    FollowPreview(video);
                }
            }
            Set(nameof(ActiveVideosLength), ref activeVideosLength, ActiveVideos.Count);
            RaisePropertyChanged(nameof(Videos));
            UpdateIsAnyStarted();
            // FirstOrDefault gives null when no video is active, which clears the priority and
            // sets SelectedIndex to -1.
            SetPriorityVideo(ActiveVideos.FirstOrDefault());
        }

        private void SetPriorityVideo(PriorityVideo? video)
        {
            SelectedIndex = video == null ? -1 : ActiveVideos.IndexOf(video);
            RaisePropertyChanged(nameof(SelectedIndex));
            // PriorityVideoChanged fires only when the video actually differs. SelectedIndex is
            // raised every time, even when the priority video stays the same.
            if (Set(nameof(PriorityVideo), ref priorityVideo, video))
            {
                PriorityVideoChanged?.Invoke(this, video);
            }
        }

        /// <summary>
        /// Turns the previews of the active videos on or off together.
        /// </summary>
        private void ToggleIsPreviewing()
        {
            // The service's own state is flipped first and then sent to every active preview, so
            // all previews take the same state instead of each toggling its own.
            Set(nameof(IsPreviewing), ref isPreviewing, !isPreviewing);
            foreach (PriorityVideo video in ActiveVideos)
            {
                video.PreviewVM?.SetIsPreviewingCmd.Execute(isPreviewing);
            }
        }

        private void FollowPreview(PriorityVideo video)
        {
            if (video.PreviewVM != null)
            {
                video.PreviewVM.IsStartedChanged -= Preview_IsStartedChanged;
                video.PreviewVM.IsStartedChanged += Preview_IsStartedChanged;
            }
        }

        private void Preview_IsStartedChanged(object? sender, bool? e)
        {
            UpdateIsAnyStarted();
        }

        private void UpdateIsAnyStarted()
        {
            // True if at least one active preview reports IsStarted as true. A missing preview or
            // a null state counts as not started.
            Set(nameof(IsAnyStarted), ref isAnyStarted, ActiveVideos.Any(video => video.PreviewVM?.IsStarted == true));
        }
    }
}
