using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Lógica de interacción para BaudStandar.xaml
/// </summary>
public partial class BaudStandard : UserControl
{
  public BaudStandard()
  {
    // Builds the visual tree defined in the matching XAML file.
    InitializeComponent();
  }
}
