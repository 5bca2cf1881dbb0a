/*
 * Plain data that pairs an integer id with a MAC address string, without logic.
 */
using SoldeNia.WPF.Infrastructure.Communication;
using SymeBex.FenreRia.Interfaces;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;

namespace SymeBex.FenreRia.ViewModels;

public class SourceInfo
{
    public int Id { get; set; }

    public string MACAddress { get; set; }
}
