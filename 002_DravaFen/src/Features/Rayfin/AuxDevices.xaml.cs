using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Interaction logic for AuxDevices.xaml
/// </summary>
public partial class AuxDevices : UserControl
{
  public AuxDevices()
  {
    // Builds the visual tree defined in the matching XAML file.
    InitializeComponent();
  }
}
