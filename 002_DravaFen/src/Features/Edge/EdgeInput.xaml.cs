/*
 * A WPF user control whose Sources dependency property carries the Edge sources collection, so the
 * list can be bound in XAML and the control follows the collection's changes.
 */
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
    public static readonly DependencyProperty SourcesProperty = DependencyProperty.Register(nameof(Sources), typeof(ObservableCollection<EdgeSource>), typeof(EdgeInput));

    public ObservableCollection<EdgeSource> Sources
    {
        get => (ObservableCollection<EdgeSource>)GetValue(SourcesProperty);
        set => SetValue(SourcesProperty, value);
    }

    public EdgeInput()
    {
        InitializeComponent();
    }
}
