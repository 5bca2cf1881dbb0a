/*
 * Declares a pan and tilt user control with two bindable display flags.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

public partial class PanAndTilt : UserControl
{
    /// <summary>
    /// Both flags default to false. The wrappers only call GetValue and SetValue because XAML sets
    /// these values through the property system, not through the wrappers.
    /// </summary>
    public static readonly DependencyProperty ShowButtonsOnlyProperty =
        DependencyProperty.Register("ShowButtonsOnly", typeof(bool), typeof(PanAndTilt),
            new PropertyMetadata(false));

    public static readonly DependencyProperty ShowKeyboardProperty =
        DependencyProperty.Register("ShowKeyboard", typeof(bool), typeof(PanAndTilt),
            new PropertyMetadata(false));

    public PanAndTilt()
    {
        InitializeComponent();
    }

    public bool ShowKeyboard
    {
        get => (bool)GetValue(ShowKeyboardProperty);
        set => SetValue(ShowKeyboardProperty, value);
    }

    public bool ShowButtonsOnly
    {
        get => (bool)GetValue(ShowButtonsOnlyProperty);
        set => SetValue(ShowButtonsOnlyProperty, value);
    }
}
