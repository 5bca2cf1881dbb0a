using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Interaction logic for ExpansionOutputs.xaml
/// </summary>
public partial class ExpansionOutputs : UserControl
{
  public ExpansionOutputs()
  {
    // Builds the visual tree defined in the matching XAML file.
    InitializeComponent();
  }
}
