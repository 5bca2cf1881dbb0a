/*
 * Code-behind for a WPF user control; its constructor only builds the layout declared in
 * ActivationPage.xaml through InitializeComponent, with no other behaviour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete

namespace DravaFen.Pages
{
    /// <summary>
    /// Interaction logic for ActivationPage.xaml
    /// </summary>
    public partial class ActivationPage : UserControl
    {
        public ActivationPage()
        {
            InitializeComponent();
        }
    }
}
