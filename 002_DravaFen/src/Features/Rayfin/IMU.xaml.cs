using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Lógica de interacción para IMU.xaml
/// </summary>
public partial class IMU : UserControl
{
  public IMU()
  {
    // Builds the visual tree defined in the matching XAML file.
    InitializeComponent();
  }
}
