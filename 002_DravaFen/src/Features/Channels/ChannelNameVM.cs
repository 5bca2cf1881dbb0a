using System.Windows;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Unsorted;
using GalaSoft.MvvmLight;
using System.Reflection;

namespace DravaFen.Features.Channels
{
    /// <summary>
    /// Settings view model for a channel name, stored by Id through the ISetting and IId contracts.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class ChannelNameVM : ObservableObject , ISetting, IId
    {
        /// <summary>
        /// The data store uses this as the key, so each channel name record needs a distinct Id.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        private string channelName;
        /// <summary>
        /// Read-only to bindings; the backing field is changed only inside this class.
        /// </summary>
        public string ChannelName => channelName;
    }
}
