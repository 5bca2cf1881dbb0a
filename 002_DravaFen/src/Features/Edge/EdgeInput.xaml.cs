using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.CompilerServices;

namespace DravaFen.Features.Edge;

/// <summary>
/// Interaction logic for EdgeInput.xaml
/// </summary>
public partial class EdgeInput : UserControl
{
    /// <summary>
    /// Registered with no metadata, so there is no default value or change callback.
    /// </summary>
    public static readonly DependencyProperty SourcesProperty = DependencyProperty.Register(nameof(Sources), typeof(ObservableCollection<EdgeSource>), typeof(EdgeInput));

    /// <summary>
    /// Plain auto-property that does not call GetValue or SetValue, so bindings to SourcesProperty
    /// do not reach this value.
    /// </summary>
    public ObservableCollection<EdgeSource> Sources { get; set; }
}
