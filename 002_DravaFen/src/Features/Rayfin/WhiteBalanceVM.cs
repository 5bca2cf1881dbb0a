/*
 * Shows and sets the camera's white balance: the auto mode, the red, green and blue gains, and the
 * named presets. Gain changes from the step commands or the sliders go through SetGains, which
 * clamps each gain to 0 to 3, sends all three and shows them at once. Update later replaces them
 * with what a polled state reports. The preset list is the camera's presets with CustomPreset
 * added at the end. Picking CustomPreset sets IsCustomPresetSelected instead of selecting a preset
 * on the camera.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public class WhiteBalanceVM : ObservableObject
    {
        /// <summary>
        /// The bounds that SetGains clamps every gain to, which is the same 0 to 3 range that
        /// RGBConverter maps to a colour.
        /// </summary>
        private const int MaxGain = 3;
        private const int MinGain = 0;

        private static readonly bool DefaultWhiteBalance;

        private readonly IDispatcher dispatcher;

        private float b;

        private RelayCommand bDownCmd;

        private RelayCommand bUpCmd;

        private float g;

        private RelayCommand gDownCmd;

        private RelayCommand gUpCmd;

        private bool isAuto;

        private float r;

        private RelayCommand rDownCmd;

        private RestHelper restHelper;

        private RelayCommand rUpCmd;

        /// <summary>
        /// The preset that a polled state reports as active; DeleteCustomPresetCommand deletes the
        /// preset it names.
        /// </summary>
        private string selectedWB;

        private RelayCommand toggleWhiteBalanceCmd;

        private RelayCommand<ComboBox> selectionChangedCmd;

        /// <summary>
        /// True while CustomPreset is picked and not yet saved or cancelled.
        /// </summary>
        private bool isCustomPresetSelected;

        private RelayCommand saveCustomPresetCommand;

        private RelayCommand deleteCustomPresetCommand;

        private RelayCommand cancelCustomPresetCommand;

        /// <summary>
        /// The name that a new preset is saved under.
        /// </summary>
        private string selectedName;
        private RelayCommand<float> updateRCmd;
        private RelayCommand<float> updateBCmd;
        private RelayCommand<float> updateGCmd;

        /// <summary>
        /// Example: R at 2.95 stepped up gives 3.05, which is clamped to 3, and G at 0.05 stepped
        /// down gives -0.05, which is clamped to 0. The gains are floats, so repeated steps can
        /// land near tenths rather than exactly on them.
        /// </summary>
        private const float GainStep = 0.1f;

        /// <summary>
        /// The last entry of the preset list, picked to name and save the gains shown as a new preset.
        /// </summary>
        private const string CustomPreset = "Custom";

        /// <summary>
        /// Each command sends to the camera and shows what it sent; the poll then shows what the camera reports.
        /// </summary>
        public WhiteBalanceVM(RestHelper restHelper, IDispatcher dispatcher)
        {
            this.restHelper = restHelper;
            this.dispatcher = dispatcher;
            ToggleWhiteBalanceCmd = new RelayCommand(() =>
            {
                // Sends the opposite of the mode shown, then flips the shown mode without waiting
                // for a poll to report it.
                this.restHelper.SetWhiteBalanceAuto(!isAuto);
                Set(nameof(IsAuto), ref isAuto, !isAuto);
            });
            RUpCmd = new RelayCommand(() => SetGains(r + GainStep, g, b));
            RDownCmd = new RelayCommand(() => SetGains(r - GainStep, g, b));
            GUpCmd = new RelayCommand(() => SetGains(r, g + GainStep, b));
            GDownCmd = new RelayCommand(() => SetGains(r, g - GainStep, b));
            BUpCmd = new RelayCommand(() => SetGains(r, g, b + GainStep));
            BDownCmd = new RelayCommand(() => SetGains(r, g, b - GainStep));
            // Slider values arrive as the command's float parameter and replace one gain while
            // keeping the other two.
            UpdateRCmd = new RelayCommand<float>(value => SetGains(value, g, b));
            UpdateGCmd = new RelayCommand<float>(value => SetGains(r, value, b));
            UpdateBCmd = new RelayCommand<float>(value => SetGains(r, g, value));
            SaveCustomPresetCommand = new RelayCommand(() =>
            {
                // Saves the gains shown under SelectedName and turns naming off. The new preset
                // appears in the list only when a poll reports WhiteBalancePresets.
                this.restHelper.SaveWhiteBalancePreset(selectedName, r, g, b);
                Set(nameof(IsCustomPresetSelected), ref isCustomPresetSelected, false);
            });
            DeleteCustomPresetCommand = new RelayCommand(() => this.restHelper.DeleteWhiteBalancePreset(selectedWB));
            CancelCustomPresetCommand = new RelayCommand(() => Set(nameof(IsCustomPresetSelected), ref isCustomPresetSelected, false));
        }

        /// <summary>
        /// Shows the mode, gains and presets the camera reports in a polled state; the list offers the
        /// camera's presets, then CustomPreset.
        /// </summary>
        public void Update(RayfinState state)
        {
            state.Read<bool>("WhiteBalanceIsAuto", value => Set(nameof(IsAuto), ref isAuto, value));
            // SelectedWB has no setter, so this and the other getter-only values are set with the
            // property name.
            state.Read<string>("WhiteBalancePreset", value => Set(nameof(SelectedWB), ref selectedWB, value));
            state.Read<string>("WhiteBalanceGains", gains =>
            {
                // The gains come as a JSON array in R, G, B order, e.g. "[1.2,1.0,1.5]".
                float[] rgb = System.Text.Json.JsonSerializer.Deserialize<float[]>(gains);
                Set(nameof(R), ref r, rgb[0]);
                Set(nameof(G), ref g, rgb[1]);
                Set(nameof(B), ref b, rgb[2]);
            });
            state.Read<string>("WhiteBalancePresets", presets =>
            {
                // OriginalWBPresetList keeps the camera's list alone, and the shown list is
                // rebuilt from it. Example: ["Daylight","Cloudy"] shows Daylight, Cloudy, Custom.
                OriginalWBPresetList = System.Text.Json.JsonSerializer.Deserialize<List<string>>(presets);
                WhiteBalancePresets.Clear();
                foreach (string preset in OriginalWBPresetList.Append(CustomPreset))
                {
                    WhiteBalancePresets.Add(preset);
                }
            });
        }

        /// <summary>
        /// Sends the gains, kept within MinGain and MaxGain, and shows them.
        /// </summary>
        private void SetGains(float r, float g, float b)
        {
            r = Math.Clamp(r, MinGain, MaxGain);
            g = Math.Clamp(g, MinGain, MaxGain);
            b = Math.Clamp(b, MinGain, MaxGain);
            // The gains are sent already clamped, and RestHelper.Send waits for the camera's
            // answer before the shown values change.
            restHelper.SetWhiteBalanceGains(r, g, b);
            Set(nameof(R), ref this.r, r);
            Set(nameof(G), ref this.g, g);
            Set(nameof(B), ref this.b, b);
        }

        /// <summary>
        /// Picking CustomPreset asks for a name to save the gains under; any other preset is set on the camera.
        /// </summary>
        private void Select(string preset)
        {
            // Only CustomPreset turns naming on; picking anything else turns it off and sends that
            // preset to the camera.
            Set(nameof(IsCustomPresetSelected), ref isCustomPresetSelected, preset == CustomPreset);
            if (preset != CustomPreset)
            {
                restHelper.SelectWhiteBalancePreset(preset);
            }
        }

        public string SelectedWB => selectedWB;

        public ObservableCollection<string> WhiteBalancePresets { get; set; } = [];

        public bool IsCustomPresetSelected => isCustomPresetSelected;

        public float R => r;

        public RelayCommand<float> UpdateRCmd { get; }

        public RelayCommand<float> UpdateGCmd { get; }

        public RelayCommand BDownCmd { get; }

        public string SelectedName
        {
            get => selectedName;
            set => Set(ref selectedName, value);
        }

        public List<string> OriginalWBPresetList { get; set; }

        public RelayCommand<float> UpdateBCmd { get; }

        public RelayCommand RUpCmd { get; }

        public float G => g;

        public RelayCommand SaveCustomPresetCommand { get; }

        public RelayCommand ToggleWhiteBalanceCmd { get; }

        public RelayCommand RDownCmd { get; }

        public RelayCommand GUpCmd { get; }

        public RelayCommand GDownCmd { get; }

        public bool IsAuto => isAuto;

        public RelayCommand CancelCustomPresetCommand { get; }

        public RelayCommand DeleteCustomPresetCommand { get; }

        public float B => b;

        public RelayCommand BUpCmd { get; }

        /// <summary>
        /// Made on first use; the ComboBox is passed in, and its SelectedItem is read as a string.
        /// </summary>
        public RelayCommand<ComboBox> SelectionChangedCmd => selectionChangedCmd ??= new RelayCommand<ComboBox>(box => Select(box.SelectedItem as string));
    }
}
