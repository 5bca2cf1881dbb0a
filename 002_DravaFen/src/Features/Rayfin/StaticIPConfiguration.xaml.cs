/*
 * Code-behind for a WPF user control; its constructor only builds the layout declared in its XAML
 * through InitializeComponent, and it keeps no state.
 */
using System;

using System.Windows;
using System.Windows.Controls;
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Interaction logic for StaticIPConfiguration.xaml
    /// </summary>
    public partial class StaticIPConfiguration : UserControl
    {
        public StaticIPConfiguration()
        {
            InitializeComponent();
        }
    }
}
