using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Logging;
using SoldeNia.Core.Desktop.Reflection;
using SoldeNia.Nexus;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using SoldeNia.Nexus.Desktop;
using Windows = System.Windows;
using SoldeNia.Nexus.Messages.Messages;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Messages;
using SoldeNia.WPF.Infrastructure.Permissions.Definitions;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Infrastructure.Widgets;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Widgets.Locators;
using DravaFen.Features.Progress;
using DravaFen.MLProtect;
using DravaFen.Services;
using DravaFen.ViewModels.Settings;
using SymeBex.Debug;
using SymeBex.Debug.Components;
using SymeBex.DVR;
using SymeBex.Imaging.Extras.Messages;
using SymeBex.Messages;
using SymeBex.FenreRia;
using SymeBex.Zeroconf;
using SymeBex.SubCUI.Locators;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using SymeBex.SubCUI.ViewModels.Settings;
using SymeBex.Utilities.Messages;
using SymeBex.Utilities;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;
using SymeBex.Overlay;
using DravaFen.ViewModels;
using DravaFen.Features.Grid;

namespace DravaFen;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    const int SettingsWidth = 500;
    /// <summary>
    /// Both flags start false and are separate, so a close request and finished shutdown can be
    /// told apart.
    /// </summary>
    bool closeRequested = false;
    DeploymentEnvironments currentEnvironment;
    bool shutdownComplete = false;

    /// <summary>
    /// Going through SystemCommands changes the window state the same way the standard caption
    /// button would.
    /// </summary>
    void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MaximizeWindow(this);
    }

    /// <summary>
    /// MouseDown bubbles, so any click in the window that a child has not marked handled closes the
    /// settings panel.
    /// </summary>
    private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        CloseSettings();
    }

    /// <summary>
    /// CloseWindow posts a normal close, so Closing handlers still run and may cancel it.
    /// </summary>
    void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.CloseWindow(this);
    }

    /// <summary>
    /// Minimizing keeps the window alive; nothing here shuts anything down.
    /// </summary>
    private void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MinimizeWindow(this);
    }

    /// <summary>
    /// Restores from either minimized or maximized to the previous normal bounds.
    /// </summary>
    void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.RestoreWindow(this);
    }
}
