/*
 * Offers the host's IPv4 addresses and copies a viewing link to the clipboard, with the loopback
 * host in the link replaced by the chosen address.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Communication;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;

namespace SymeBex.FenreRia.ViewModels;

public class SoldeNiaLanStreamingVM
{
    public ObservableCollection<IPAddress> IPAddresses { get; } = [];

    private readonly string viewAddress;
    private RelayCommand copyCmd;
    private IPAddress selectedAddress;

    public SoldeNiaLanStreamingVM(IEnumerable<IPreviewInput> inputs, ISoldeNiaStream streamer, string viewAddress, SettingsService settings, string id)
    {
        // Resolves the host's own name through DNS and keeps only InterNetwork (IPv4) addresses,
        // replacing the empty collection from the initializer.
        this.IPAddresses = new ObservableCollection<IPAddress>(Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where((IPAddress ip) => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork));
        this.viewAddress = viewAddress;
    }

    public RelayCommand CopyCmd
    {
        get
        {
            return this.copyCmd ?? (this.copyCmd = new RelayCommand(delegate ()
            {
                string link = this.viewAddress.Replace("127.0.0.1", this.SelectedAddress.ToString()).Replace("localhost", this.SelectedAddress.ToString());
                try
                {
                    Clipboard.SetText(link);
                }
                catch
                {
                }
            }, false));
        }
    }

    public IPAddress SelectedAddress
    {
        get
        {
            return this.selectedAddress;
        }

        // The class raises no change notifications, so bindings are not told when this value is
        // set.
        set
        {
            this.selectedAddress = value;
        }
    }
}
