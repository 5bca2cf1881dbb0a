/*
 * Holds a proxy URL, user name and password as a stored setting and applies them as the
 * process-wide proxy. Applying a clone copies its three values and then runs ApplyCmd, which can
 * run only when all three are non-empty. Apply installs a single WebProxy with those credentials
 * as the default for both WebRequest and HttpClient, with local addresses bypassed, and then, if a
 * dialog service is present, asks the user to restart. An instance built through the JSON
 * constructor has no dialog service, so it applies settings without showing any message.
 */
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Net;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.ViewModels;

[Obfuscation(Exclude = true)]
public class ProxyVM : GalaSoft.MvvmLight.ObservableObject, ISetting, IId
{
    private readonly IDialogService dialog;
    private RelayCommand applyCmd;
    private string proxyPassword;
    private string proxyServerUrl;
    private string proxyUsername;

    /// <summary>
    /// Chains to the main constructor with a null dialog service.
    /// </summary>
    [JsonConstructor]
    public ProxyVM()
         : this(null)
    {
    }

    [GalaSoft.MvvmLight.Ioc.PreferredConstructor]
    public ProxyVM(IDialogService dialog)
    {
        this.dialog = dialog;
    }

    [JsonIgnore]
    public RelayCommand ApplyCmd
    {
        get
        {
            // CanExecute needs a non-empty password, server URL and user name.
            return applyCmd ?? (applyCmd = new RelayCommand(Apply,
                                                     () => !string.IsNullOrEmpty(ProxyPassword)
                                                        && !string.IsNullOrEmpty(ProxyServerUrl)
                                                        && !string.IsNullOrEmpty(ProxyUsername), false));
        }
    }

    [PrimaryKey]
    public int Id { get; set; }

    /// <summary>
    /// The views the program places its overlays and layouts by.
    /// </summary>
    [JsonIgnore]
    public CropOverlayVM CropOverlayVM { get; } = new();

    [JsonIgnore]
    public SidebarVM Sidebar { get; } = new();

    /// <summary>
    /// The JsonIgnore views are created fresh for each instance and are never serialized.
    /// </summary>
    [JsonIgnore]
    public ViewSettings Settings { get; } = new(new AppSettings(new PreviewStartupSettings()));

    public string ProxyPassword
    {
        get
        {
            return proxyPassword;
        }

        set
        {
            Set(ref proxyPassword, value);
        }
    }

    public string ProxyServerUrl
    {
        get
        {
            return proxyServerUrl;
        }

        set
        {
            Set(ref proxyServerUrl, value);
        }
    }

    public string ProxyUsername
    {
        get
        {
            return proxyUsername;
        }

        set
        {
            Set(ref proxyUsername, value);
        }
    }

    public void ApplySettings(ProxyVM clone)
    {
        // The null check is made only here; ApplySettingsAsync itself has no such check.
        if (clone == null)
        {
            throw new ArgumentNullException(nameof(clone));
        }
        ApplySettingsAsync(clone);
    }

    public Task ApplySettingsAsync(object clone)
    {
        // Throws InvalidCastException for a non-ProxyVM argument and NullReferenceException for
        // null.
        var clonedVM = (ProxyVM)clone;
        ProxyPassword = clonedVM.ProxyPassword;
        ProxyUsername = clonedVM.ProxyUsername;
        ProxyServerUrl = clonedVM.ProxyServerUrl;
        // Execute checks CanExecute, so nothing is applied unless the URL, user name and password
        // are all set.
        ApplyCmd.Execute(null);
        return Task.CompletedTask;
    }

    private void Apply()
    {
        if (string.IsNullOrEmpty(proxyServerUrl))
        {
            return;
        }
        // One proxy instance is shared by both defaults; true makes local addresses bypass the
        // proxy.
        WebRequest.DefaultWebProxy = System.Net.Http.HttpClient.DefaultProxy = new WebProxy(ProxyServerUrl, true)
        {
            Credentials = new NetworkCredential(ProxyUsername, ProxyPassword)
        };

        dialog?.ShowDialog("Proxy settings have been applied.  Please restart the application so that the settings can take effect.", "SoldeNia", System.Windows.MessageBoxButton.OK);
    }
}
