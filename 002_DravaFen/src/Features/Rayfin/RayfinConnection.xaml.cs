/*
 * Exposes a camera connection view model and a camera collection as dependency properties, and
 * derives HasRayfins from the collection. When the collection is replaced, the control moves its
 * CollectionChanged subscription to the new one and recomputes. Each later add or remove
 * recomputes again and raises the control's own PropertyChanged, since HasRayfins is a plain
 * property.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Rayfin;

public partial class RayfinConnection : UserControl, INotifyPropertyChanged
{
    public static readonly DependencyProperty RayfinConnectionVMProperty =
        DependencyProperty.Register("RayfinConnectionVM", typeof(RayfinConnectionVM), typeof(RayfinConnection),
            new PropertyMetadata(null));

    public static readonly DependencyProperty RayfinsProperty =
        DependencyProperty.Register("Rayfins", typeof(ObservableCollection<RayfinCameraControlVM>),
            typeof(RayfinConnection), new PropertyMetadata(null, OnRayfinsChanged));

    private bool hasRayfins;

    public RayfinConnection()
    {
        InitializeComponent();
    }

    public ObservableCollection<RayfinCameraControlVM> Rayfins
    {
        get => (ObservableCollection<RayfinCameraControlVM>)GetValue(RayfinsProperty);
        set => SetValue(RayfinsProperty, value);
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public bool HasRayfins => hasRayfins;

    public RayfinConnectionVM RayfinConnectionVM
    {
        get => (RayfinConnectionVM)GetValue(RayfinConnectionVMProperty);
        set => SetValue(RayfinConnectionVMProperty, value);
    }

    /// <summary>
    /// HasRayfins follows the collection given and the cameras added to or removed from it.
    /// </summary>
    private static void OnRayfinsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (RayfinConnection)d;
        // The old collection is unhooked first, so a replaced collection no longer updates this
        // control.
        if (e.OldValue is ObservableCollection<RayfinCameraControlVM> old)
        {
            old.CollectionChanged -= control.Rayfins_CollectionChanged;
        }

        if (e.NewValue is ObservableCollection<RayfinCameraControlVM> rayfins)
        {
            rayfins.CollectionChanged += control.Rayfins_CollectionChanged;
        }

        // Called directly with null args to recompute for the new value; the handler reads
        // Rayfins, which already holds that value when this callback runs.
        control.Rayfins_CollectionChanged(control, null);
    }

    private void Rayfins_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // A null collection makes the comparison false, so both null and zero cameras give false:
        // two cameras give true, and removing both gives false. PropertyChanged is raised on every
        // call, even when the value is unchanged.
        hasRayfins = Rayfins?.Count > 0;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasRayfins)));
    }
}
