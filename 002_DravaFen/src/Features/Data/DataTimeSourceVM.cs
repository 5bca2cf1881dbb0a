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

        private void OnDataReceived(object s, DateTime e) => LatestData = e;

        /// <summary>
        /// Saved in place of Selected, which is not serialized, so the choice is restored by name.
        /// </summary>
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
                // An added item always wins. A removal, or having no selection yet, falls back to
                // InputCollection. Anything else keeps the current selection.
                return selectionChangedCmd ??= new RelayCommand<SelectionChangedEventArgs>(sender =>
                {
                    if (sender?.AddedItems.Count > 0)
                    {
                        // Only the first added item is used, and the cast throws if that item is
                        // not an ISenderReceiver<CommunicationData>.
                        selected = sender.AddedItems.Cast<ISenderReceiver<CommunicationData>>().First();
                    }
                    else if (sender?.RemovedItems.Count > 0 || selected is null)
                    {
                        // Reached only when something was removed or nothing is selected yet;
                        // FirstOrDefault gives null for an empty collection.
                        if (sender is null || sender.AddedItems.Count == 0 && sender.RemovedItems.Count == 0)
                        {
                            selected = InputCollection.FirstOrDefault();
                        }
                        else
                        {
                            // Items are matched by ToString against the removed RadioButton's
                            // Content. If the item is not a RadioButton, the comparison is against
                            // null; a non-string Content throws on the cast. No match leaves the
                            // selection null.
                            selected = InputCollection.FirstOrDefault(x =>
                                x.ToString() == (string)(sender.RemovedItems[0] as RadioButton)?.Content);
                        }
                    }
                });
            }
        }

        public void PrepareToSave()
        {
            throw new NotImplementedException("gap: issue 11");
        }
    }
}
