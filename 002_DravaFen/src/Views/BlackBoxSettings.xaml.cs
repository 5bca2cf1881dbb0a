using System;
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete
using SoldeNia.WPF.Shared.Utilities.IntRequester;
using DravaFen.Features.Settings;

namespace DravaFen.Views
{
    /// <summary>
    /// Interaction logic for BlackBoxSettings.xaml
    /// </summary>
    public partial class BlackBoxSettings : UserControl
    {
    }
}
