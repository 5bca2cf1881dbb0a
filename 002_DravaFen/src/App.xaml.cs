using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MLPROXYLib;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CommonServiceLocator;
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
    /// Points the common service locator at MVVM Light's default container, so a service
    /// registered there is found through either of them.
    /// </summary>
    void InitIOC()
    {
        ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
    }

    /// <summary>
    /// Runs the shutdown once: the first request starts it, and every later request, from any
    /// window, gets the same task. Closing handlers queue work (output disposal, file writes) on
    /// the dispatcher; an idle-priority operation runs only after all of it, so the task ends when
    /// that work is done.
    /// </summary>
    internal Task ShutdownAsync()
    {
        lock (shutdownSync)
        {
            return shutdownTask ??= Dispatcher.InvokeAsync(() => { }, DispatcherPriority.ApplicationIdle).Task;
        }
    }
}