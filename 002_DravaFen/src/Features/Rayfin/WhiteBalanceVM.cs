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
        /// Channel gains are kept within 0 to 3.
        /// </summary>
        private const int MaxGain = 3;
        private const int MinGain = 0;

        /// <summary>
        /// A static readonly bool with no initialiser, so it is false.
        /// </summary>
        private static readonly bool DefaultWhiteBalance;

        private readonly IDispatcher dispatcher;

        /// <summary>
        /// The red, green and blue gains as floats, so they can step in fractions within MinGain
        /// and MaxGain.
        /// </summary>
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

        private string selectedWB;

        private RelayCommand toggleWhiteBalanceCmd;

        /// <summary>
        /// Takes the ComboBox itself as its parameter, so the handler can read the selection from
        /// the control.
        /// </summary>
        private RelayCommand<ComboBox> selectionChangedCmd;

        private bool isCustomPresetSelected;

        private RelayCommand saveCustomPresetCommand;

        private RelayCommand deleteCustomPresetCommand;

        private RelayCommand cancelCustomPresetCommand;

        /// <summary>
        /// The name entered for a custom preset while it is saved.
        /// </summary>
        private string selectedName;
        private RelayCommand<float> updateRCmd;
        private RelayCommand<float> updateBCmd;
        private RelayCommand<float> updateGCmd;

        public string SelectedWB => selectedWB;

        /// <summary>
        /// Starts as an empty collection, so it is not null before presets load.
        /// </summary>
        public ObservableCollection<string> WhiteBalancePresets { get; set; } = [];

        public bool IsCustomPresetSelected => isCustomPresetSelected;

        public float R => r;

        public RelayCommand<float> UpdateRCmd { get; }

        public RelayCommand<float> UpdateGCmd { get; }

        public RelayCommand BDownCmd { get; }

        public string SelectedName => selectedName;

        /// <summary>
        /// A copy of the preset list, kept apart from the bound collection so additions can be
        /// undone or compared against it.
        /// </summary>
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

        public RelayCommand<ComboBox> SelectionChangedCmd { get; }
    }
}
