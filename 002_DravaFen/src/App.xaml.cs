using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MLPROXYLib;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CommonServiceLocator;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Dialog;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dialogs;
using DravaFen.Services;
using System.Threading.Tasks;
using System.Timers;

namespace DravaFen;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// Lock object for shutdownTask; hold it whenever the task is read or assigned so competing
    /// shutdown requests see one task.
    /// </summary>
    readonly object shutdownSync = new object();
    Task shutdownTask;

    public string Title { get; set; }

    /// <summary>
    /// WPF raises Startup before any StartupUri window is created, so the container is filled
    /// before windows resolve services.
    /// </summary>
    void Application_Startup(object sender, StartupEventArgs e)
    {
        ProtectionBootstrap.Initialize();
        MPlatformSDKLic.ApplyLicense();
        DecoderlibLic.ApplyLicense();
        EncoderlibLic.ApplyLicense();
        StreamingPackLic.ApplyLicense();
        this.InitIOC();
    }

    /// <summary>
    /// How often TimedSettingsService writes the settings once they are restored.
    /// </summary>
    static readonly TimeSpan SettingsSaveInterval = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Points the common service locator at MVVM Light's default container, so a service
    /// registered there is found through either of them, and registers the services that views
    /// resolve: the dialogs and the settings store. Settings objects join SettingsService as they
    /// are created; TimedSettingsService.LoadAsync then restores them and starts saving them.
    /// </summary>
    void InitIOC()
    {
        ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
        SimpleIoc.Default.Register<IDialogService, DialogService>();
        SettingsService settings = new();
        SimpleIoc.Default.Register(() => settings);
        SimpleIoc.Default.Register(() => new TimedSettingsService(new JSONFileCRUD(), settings, SettingsSaveInterval));
    }

    /// <summary>
    /// Runs the shutdown once: the first request starts it, and every later request, from any
    /// window, gets the same task. Closing handlers queue work (output disposal, file writes) on
    /// the dispatcher; an idle-priority operation runs only after all of it, and ends the program
    /// (App.xaml's ShutdownMode leaves that to this routine).
    /// </summary>
    internal Task ShutdownAsync()
    {
        lock (shutdownSync)
        {
            return shutdownTask ??= Dispatcher.InvokeAsync(Shutdown, DispatcherPriority.ApplicationIdle).Task;
        }
    }
}