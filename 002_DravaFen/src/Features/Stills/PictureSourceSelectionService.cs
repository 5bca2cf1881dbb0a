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
        private string savedName;
        private bool wasRayfinOnFramegrab;
        public event EventHandler<IAsyncPictureTaker> SelectedPictureTakerChanged;

        [JsonConstructor]
        public PictureSourceSelectionService()
        {
        }

        /// <summary>
        /// The first taker is selected until another one is.
        /// </summary>
        public PictureSourceSelectionService(IEnumerable<IAsyncPictureTaker> pictureTakers, InputMonitorService inputMonitorService)
        {
            PictureTakers = pictureTakers.ToList();
            this.inputMonitorService = inputMonitorService;
            SelectedPictureTaker = PictureTakers.FirstOrDefault();
        }

        [JsonIgnore]
        public IEnumerable<IAsyncPictureTaker> PictureTakers { get; }

        [JsonIgnore]
        public IAsyncPictureTaker SelectedPictureTaker
        {
            get => selectedPictureTaker;
            set
            {
                if (Set(ref selectedPictureTaker, value))
                {
                    RaisePropertyChanged(nameof(SelectedPictureTakerName));
                    SelectedPictureTakerChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Selects the next picture taker, after the last one the first.
        /// </summary>
        [JsonIgnore]
        public RelayCommand SelectCmd => selectCmd ??= new RelayCommand(() =>
        {
            var takers = PictureTakers.ToList();
            SelectedPictureTaker = takers[(takers.IndexOf(SelectedPictureTaker) + 1) % takers.Count];
        });

        public Task<byte[]> TakePictureAsync() => SelectedPictureTaker.TakePictureAsync();

        /// <summary>
        /// A still kept on the camera is taken by the camera's internal taker; any other by the
        /// selected taker, or, where that one keeps its stills on the camera, by the camera's topside one.
        /// </summary>
        public Task<byte[]> TakePictureAsync(bool isInternal) => (isInternal ? PictureTakers.OfType<RayfinInternalStillService>().First()
            : SelectedPictureTaker is RayfinInternalStillService ? PictureTakers.OfType<RayfinStillService>().First() : SelectedPictureTaker).TakePictureAsync();

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The taker is stored by name, since the taker object is JsonIgnore and cannot be
        /// serialized; the copy read back, which has no takers, keeps the name for the live service.
        /// </summary>
        public string SelectedPictureTakerName
        {
            get => selectedPictureTaker?.GetType().Name ?? savedName;
            set
            {
                savedName = value;
                SelectedPictureTaker = PictureTakers?.FirstOrDefault(t => t.GetType().Name == value) ?? selectedPictureTaker;
            }
        }
    }
}
