using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Interaction logic for LaserSettings.xaml
/// </summary>
public partial class LaserSettings : UserControl
{

  public LaserSettings()
  {
    // Builds the visual tree defined in the matching XAML file.
    InitializeComponent();
  }
}
