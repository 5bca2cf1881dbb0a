using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using MLPROXYLib;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CommonServiceLocator;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Logging;
using SoldeNia.Core.Desktop.Reflection;
using SoldeNia.Nexus;
using SoldeNia.Nexus.Desktop;
using SoldeNia.Nexus.Messages;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Licensing;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Infrastructure.Widgets;
using SoldeNia.WPF.Widgets.Locators;
using DravaFen.MLProtect;
using DravaFen.Services;
using DravaFen.ViewModels.Settings;
using SymeBex.Debug;
using SymeBex.Debug.Components;
using SymeBex.DVR;
using SymeBex.Messages;
using SymeBex.FenreRia;
using SymeBex.SubCUI.Locators;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.ViewModels;
using SymeBex.SubCUI.ViewModels.Settings;
using SymeBex.Utilities;
using SymeBex.Utilities.Messages;
using SymeBex.Zeroconf;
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
        this.InitIOC();
    }
}
