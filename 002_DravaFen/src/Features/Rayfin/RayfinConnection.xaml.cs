using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Rayfin;

public partial class RayfinConnection : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Both dependency properties default to null, so the control must cope with no view model or
    /// collection.
    /// </summary>
    public static readonly DependencyProperty RayfinConnectionVMProperty =
        DependencyProperty.Register("RayfinConnectionVM", typeof(RayfinConnectionVM), typeof(RayfinConnection),
            new PropertyMetadata(null));

    /// <summary>
    /// An ObservableCollection lets the view follow cameras being added or removed.
    /// </summary>
    public static readonly DependencyProperty RayfinsProperty =
        DependencyProperty.Register("Rayfins", typeof(ObservableCollection<RayfinCameraControlVM>),
            typeof(RayfinConnection), new PropertyMetadata(null));

    /// <summary>
    /// HasRayfins raises its change notification through this control's own PropertyChanged, not
    /// through a dependency property.
    /// </summary>
    private bool hasRayfins;

    public ObservableCollection<RayfinCameraControlVM> Rayfins { get; set; }

    /// <summary>
    /// Implemented on the control itself so bindings to HasRayfins get updates.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    public bool HasRayfins => hasRayfins;

    public RayfinConnectionVM RayfinConnectionVM { get; set; }
}
