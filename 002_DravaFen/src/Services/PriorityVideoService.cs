using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace DravaFen.Services
{
    /// <summary>
    /// Tracks which active video has priority and whether previewing is on.
    /// </summary>
    public class PriorityVideoService : ObservableObject
    {
        private readonly DravaFen.ViewModels.GlobalSettingsVM globalSettings;
        private readonly SKUVM skuVM;
        /// <summary>
        /// Kept in a field alongside ActiveVideos so bindings get a plain count.
        /// </summary>
        private int activeVideosLength = 0;
        private bool isAnyStarted = false;
        private bool isPreviewing;
        /// <summary>
        /// Null when no video has priority; PriorityVideoChanged carries null in that case.
        /// </summary>
        private PriorityVideo? priorityVideo;
        private RelayCommand<PriorityVideo>? setPriorityVideoCmd;
        private RelayCommand? toggleIsPreviewingCmd;
        public RelayCommand ToggleIsPreviewingCmd { get; }
        public RelayCommand<PriorityVideo> SetPriorityVideoCmd { get; }
        public bool IsPreviewing { get => isPreviewing; }
        public int ActiveVideosLength { get => activeVideosLength; }
        public bool IsAnyStarted { get => isAnyStarted; }
        public PriorityVideo? PriorityVideo { get => priorityVideo; }
        public event EventHandler<PriorityVideo?>? PriorityVideoChanged;
        public int SelectedIndex { get; }
        /// <summary>
        /// All configured videos; ActiveVideos is the subset currently in use.
        /// </summary>
        public PriorityVideo[] Videos { get; private set; }
        public ObservableCollection<PriorityVideo> ActiveVideos { get; }
    }
}
