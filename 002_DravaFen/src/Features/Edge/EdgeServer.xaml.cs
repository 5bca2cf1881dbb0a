using System.Windows.Controls;
using System.Windows;
using System.Runtime.CompilerServices;

namespace DravaFen.Features.Edge;

/// <summary>
/// Interaction logic for EdgeServer.xaml
/// </summary>
public partial class EdgeServer : UserControl
{
    public EdgeServer()
    {
        InitializeComponent();
    }

}
