using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Windows = System.Windows;
using SoldeNia.WPF.Infrastructure.Communication;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;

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
    /// The window is the application's main window once it exists, so the locator it creates, once,
    /// can title and show it; the screens bind to the locator.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
        DataContext = new ViewModelLocator();
    }

    /// <summary>
    /// Opens the settings side panel at its full width.
    /// </summary>
    void OpenSettings(object sender, RoutedEventArgs e)
    {
        SettingsPanel.Width = SettingsWidth;
    }

    /// <summary>
    /// A width of zero hides the settings side panel.
    /// </summary>
    void CloseSettings()
    {
        SettingsPanel.Width = 0;
    }

    /// <summary>
    /// The recent inspections are a plain list, restored and added to after the picker is bound, so
    /// the picker reads it again each time it opens.
    /// </summary>
    void RecentInspections_DropDownOpened(object sender, EventArgs e)
    {
        ((System.Windows.Controls.ComboBox)sender).Items.Refresh();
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
    /// The keys drive the priority video's camera: the arrows move its pan and tilt unit, space takes
    /// a still; keys typed into a text box stay there.
    /// </summary>
    void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.OriginalSource is not System.Windows.Controls.Primitives.TextBoxBase) (DataContext as ViewModelLocator)?.MediaCaptureService?.HotKeyService?.HotKeyDownCmd.Execute(e);
    }

    void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.OriginalSource is not System.Windows.Controls.Primitives.TextBoxBase) (DataContext as ViewModelLocator)?.MediaCaptureService?.HotKeyService?.HotKeyUpCmd.Execute(e);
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
