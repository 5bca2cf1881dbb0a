/*
 * Code-behind of the audio input view: it only loads its markup, so what the view shows comes from
 * the markup and its bindings.
 */
using MPLATFORMLib;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.AudioInput;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.FenreRia.Models;
using System.Windows.Controls;

namespace DravaFen.Features.AudioInput
{
    /// <summary>
    /// Interaction logic for AudioInput.xaml
    /// </summary>
    public partial class AudioInput : UserControl
    {
        public AudioInput()
        {
            InitializeComponent();
        }
    }
}
