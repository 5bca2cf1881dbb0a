/*
 * A stored channel name. Id and the name are restored through the JSON constructor. After that,
 * RenameCmd is the only way to change the name, and it raises the change itself because
 * ChannelName has no setter. ApplySettingsAsync copies a saved clone's name through the same
 * command.
 */
using System.Windows;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using GalaSoft.MvvmLight;
using System.Reflection;
using System.Text.Json.Serialization;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Channels
{
    [Obfuscation(Exclude = true)]
    public class ChannelNameVM : ObservableObject , ISetting, IId
    {
        [PrimaryKey]
        public int Id { get; set; }
        private string channelName;
        public string ChannelName => channelName;

        [JsonConstructor]
        public ChannelNameVM(int id = 0, string channelName = null)
        {
            Id = id;
            this.channelName = channelName;
        }

        [JsonIgnore]
        public RelayCommand<string> RenameCmd => renameCmd ??= new RelayCommand<string>(name =>
        {
            channelName = name;
            RaisePropertyChanged(nameof(ChannelName));
        });

        /// <summary>
        /// The saved name is taken back, which bindings cannot set.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            // The clone must be a ChannelNameVM; the cast throws for any other type.
            RenameCmd.Execute(((ChannelNameVM)clone).ChannelName);
            return Task.CompletedTask;
        }

        private RelayCommand<string> renameCmd;
    }
}
