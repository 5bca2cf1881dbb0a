/*
 * View model and saved setting for the time source that reads times from a data input. It wraps a
 * DataTimeSource: Zone is stored on that source, and the chosen input becomes its Input. Each time
 * the source raises DataReceived, that time is shown as LatestData. Inputs are chosen through
 * SelectionChangedCmd, which the view feeds with list selection events. PrepareToSave and
 * ApplySettingsAsync save and restore the choice by the input's ToString name.
 */
using System.Reflection;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Data
{
    [Obfuscation(Exclude = true)]
    public class DataTimeSourceVM : ObservableObject, ISetting, IId, IPrepareToSave
    {
        private readonly DataTimeSource timeSource;
        private DateTime latestData;
        private ISenderReceiver<CommunicationData> selected;
        private RelayCommand<SelectionChangedEventArgs> selectionChangedCmd;

        public DataTimeSourceVM(DataTimeSource timeSource, DataIOCollectionVM inputCollection)
        {
            this.timeSource = timeSource;
            InputCollection = inputCollection;
            timeSource.DataReceived += OnDataReceived;
        }

        /// <summary>
        /// Gives deserialized copies their own DataTimeSource and no input collection; such a copy
        /// is what ApplySettingsAsync reads its Zone and name from.
        /// </summary>
        [JsonConstructor]
        private DataTimeSourceVM()
            : this(new DataTimeSource(), null)
        {
        }

        /// <summary>
        /// How the times of the data are read: as GMT, or as GPS time.
        /// </summary>
        public enum TargetZone
        {
            FromGMT,
            FromGPS
        }

        /// <summary>
        /// The AAPI endpoint of the management server, as the program found it at start.
        /// </summary>
        public static Uri AAPIUri { get; set; }

        public TargetZone Zone
        {
            get => timeSource.Zone;
            set
            {
                timeSource.Zone = value;
                RaisePropertyChanged(nameof(Zone));
            }
        }

        /// <summary>
        /// The saved time settings, as a show configuration keeps them.
        /// </summary>
        [JsonIgnore]
        public DataTimeSourceVM SettingsModel => this;

        [JsonIgnore]
        public bool CacheTimeSettings { get; set; }

        private void OnDataReceived(object s, DateTime e) => LatestData = e;

        private void Select(ISenderReceiver<CommunicationData> input)
        {
            selected = input;
            timeSource.Input = input;
            // A null input keeps the old name, so a saved choice whose input is missing now is
            // saved again unchanged.
            SelectedCommunicatorName = input?.ToString() ?? SelectedCommunicatorName;
            RaisePropertyChanged(nameof(Selected));
        }

        /// <summary>
        /// The saved choice is found again among the inputs by its name.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            var saved = (DataTimeSourceVM)clone;
            Zone = saved.Zone;
            SelectedCommunicatorName = saved.SelectedCommunicatorName;
            // For example, a saved name of Data Routing picks the input whose ToString gives that
            // text; when none matches, Select(null) clears the selection but the saved name stays.
            Select(InputCollection.FirstOrDefault(x => x.ToString() == saved.SelectedCommunicatorName));
            return Task.CompletedTask;
        }

        public string SelectedCommunicatorName { get; set; }

        [JsonIgnore]
        public ISenderReceiver<CommunicationData> Selected => selected;

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public DataIOCollectionVM InputCollection { get; }

        [JsonIgnore]
        public DateTime LatestData
        {
            get => latestData;
            private set
            {
                latestData = value;
                RaisePropertyChanged(nameof(LatestData));
            }
        }

        [JsonIgnore]
        public RelayCommand<SelectionChangedEventArgs> SelectionChangedCmd
        {
            get
            {
                // Null event args become two null lists; SelectionChanged then selects the first
                // input if nothing is selected yet, and otherwise does nothing.
                return selectionChangedCmd ??= new RelayCommand<SelectionChangedEventArgs>(args => SelectionChanged(args?.AddedItems, args?.RemovedItems));
            }
        }

        internal void SelectionChanged(IList addedItems, IList removedItems)
        {
            // Added items take priority; otherwise a removal, or having nothing selected, picks a
            // replacement. With both lists empty and nothing selected, the first input is taken.
            if (addedItems?.Count > 0)
            {
                // Only the first added item counts, and Cast throws if it is not an
                // ISenderReceiver<CommunicationData>.
                Select(addedItems.Cast<ISenderReceiver<CommunicationData>>().First());
            }
            else if (removedItems?.Count > 0 || selected is null)
            {
                if (addedItems is null || addedItems.Count == 0 && removedItems.Count == 0)
                {
                    Select(InputCollection.FirstOrDefault());
                }
                else
                {
                    // Items are matched by ToString against the removed item, so a
                    // deselection keeps that input selected. No match leaves the
                    // selection null.
                    Select(InputCollection.FirstOrDefault(x =>
                        x.ToString() == removedItems[0]?.ToString()));
                }
            }
        }

        /// <summary>
        /// Copies the live selection's name into the saved field before saving; with nothing
        /// selected, the last saved name is kept.
        /// </summary>
        public void PrepareToSave()
        {
            SelectedCommunicatorName = selected?.ToString() ?? SelectedCommunicatorName;
        }
    }
}
