using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

public partial class MultiSenseSettings : UserControl
{
    /// <summary>
    ///     Interaction logic for MultiSenseSettings.xaml
    /// </summary>
    public MultiSenseSettings()
    {
        // Loads the XAML layout; named elements are null until this has run.
        InitializeComponent();
    }
}
