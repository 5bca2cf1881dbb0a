/*
 * Code-behind for the reconnection view; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.ViewModels;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DravaFen.Features.Reconnection;

/// <summary>
/// Interaction logic for InputReconnection.xaml
/// </summary>
public partial class InputReconnection : UserControl
{
  public InputReconnection()
  {
    InitializeComponent();
  }
}
