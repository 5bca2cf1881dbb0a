using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Windows.Forms;
using Windows = System.Windows;
using SoldeNia.WPF.Infrastructure.Communication;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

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

    public DVROMainWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The settings button opens the side panel at its full width and closes it again.
    /// </summary>
    void ToggleSettings(object sender, RoutedEventArgs e)
    {
        SettingsPanel.Width = SettingsPanel.Width == 0 ? SettingsWidth : 0;
    }

    /// <summary>
    /// The window closes once, so the Closing handlers (the locator's shutdown among them) run once;
    /// App's shutdown routine then ends the program after the work they queued.
    /// </summary>
    void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        _ = ((App)System.Windows.Application.Current).ShutdownAsync();
    }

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
