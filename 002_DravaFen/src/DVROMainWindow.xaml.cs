using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Logging;
using SoldeNia.Core.Desktop.Reflection;
using System.Windows;
using System.Windows.Forms;
using SoldeNia.Nexus.Desktop;
using Windows = System.Windows;
using SoldeNia.Nexus.Messages.Messages;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Messages;
using SoldeNia.WPF.Infrastructure.Permissions.Definitions;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Widgets;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Widgets.Locators;
using DravaFen.Features.Progress;
using DravaFen.MLProtect;
using DravaFen.Services;
using DravaFen.ViewModels.Settings;
using SymeBex.DVR;
using SymeBex.FenreRia;
using SymeBex.SubCUI.Locators;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using SoldeNia.Nexus;
using SymeBex.Overlay;
using DravaFen.ViewModels;
using DravaFen.Features.Grid;

namespace DravaFen;

/// <summary>
/// Interaction logic for DVROMainWindow.xaml
/// </summary>
public partial  class DVROMainWindow : Window
{
    /// <summary>
    /// Same layout constant as MainWindow; keep the two in step if the panel width changes.
    /// </summary>
    const int SettingsWidth = 500;
    bool closeRequested = false;
    DeploymentEnvironments currentEnvironment;
    bool shutdownComplete = false;

    /// <summary>
    /// Uses the system command so the result matches the native maximize button.
    /// </summary>
    private void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MaximizeWindow(this);
    }

    /// <summary>
    /// Issues a normal close request; Closing handlers still run and can cancel before shutdown
    /// proceeds.
    /// </summary>
    void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.CloseWindow(this);
    }

    /// <summary>
    /// Returns the window to its previous normal size and position.
    /// </summary>
    private void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.RestoreWindow(this);
    }
}
