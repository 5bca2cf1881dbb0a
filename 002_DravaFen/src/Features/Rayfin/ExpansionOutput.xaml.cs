using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Interaction logic for ExpansionOutput.xaml
/// </summary>
public partial class ExpansionOutput : UserControl
{
  /// <summary>
  /// Item dispalyed for the expansion output.
  /// </summary>
  public ExpansionOutput()
  {
    // Builds the visual tree for one output tile.
    InitializeComponent();
  }
}
