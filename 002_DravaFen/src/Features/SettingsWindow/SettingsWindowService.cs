/*
 * Holds whether the settings window is visible. ShowSettingsCmd takes the wanted state as its
 * parameter and writes it to IsVisible, which raises change notification through Set.
 */
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.SettingsWindow
{
    public class SettingsWindowService : GalaSoft.MvvmLight.ObservableObject
    {
        private bool isVisible = false;
        private RelayCommand<bool>? showSettingsCmd;

        public SettingsWindowService()
        {
            ShowSettingsCmd = new RelayCommand<bool>(ShowSettings);
        }

        public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }

        public RelayCommand<bool> ShowSettingsCmd { get; }

        private void ShowSettings(bool isShown)
        {
            IsVisible = isShown;
        }
    }
}
