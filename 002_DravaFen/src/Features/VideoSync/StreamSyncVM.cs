using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;

namespace DravaFen.Features.VideoSync
{
    /// <summary>
    /// Starts the listed streamers and previews together so they stay in sync.
    /// </summary>
    public class StreamSyncVM
    {
        private readonly IEnumerable<SoldeNiaPreview> previews;
        private readonly IEnumerable<ISoldeNiaStream> streamers;
        private RelayCommand? startCmd = null;
        public RelayCommand StartCmd { get; }
    }
}
