/*
 * Code-behind for the BlackBoxSettings WPF user control; its constructor only calls
 * InitializeComponent to build the layout declared in XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete

namespace DravaFen.Views
{
    /// <summary>
    /// Interaction logic for BlackBoxSettings.xaml
    /// </summary>
    public partial class BlackBoxSettings : UserControl
    {
        public BlackBoxSettings()
        {
            InitializeComponent();
        }
    }
}
