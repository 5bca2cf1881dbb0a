using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Chooses which picture taker handles captures and also acts as a picture taker itself;
    /// persisted by Id.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PictureSourceSelectionService : ObservableObject, IAsyncPictureTaker, ISetting, IId
    {
        private readonly InputMonitorService inputMonitorService;
        private RelayCommand selectCmd;
        private IAsyncPictureTaker selectedPictureTaker;
        private bool wasRayfinOnFramegrab;
        public event EventHandler<IAsyncPictureTaker> SelectedPictureTakerChanged;

        [JsonIgnore]
        public IEnumerable<IAsyncPictureTaker> PictureTakers { get; }

        [JsonIgnore]
        public IAsyncPictureTaker SelectedPictureTaker => selectedPictureTaker;

        [JsonIgnore]
        public RelayCommand SelectCmd { get; }

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The taker is stored by name, since the taker object is JsonIgnore and cannot be
        /// serialized.
        /// </summary>
        public string SelectedPictureTakerName { get; set; }
    }
}
