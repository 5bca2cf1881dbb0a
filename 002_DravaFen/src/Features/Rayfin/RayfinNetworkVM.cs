/*
 * Shows and edits the camera's network addressing. Update copies the polled address, static flag
 * and static settings into properties. EnableStaticIPCmd sends the entered static settings through
 * the RestHelper and raises IPChanged, and EnableDHCPCmd switches the camera to DHCP. The two
 * recover commands run a DHCP switch on a worker thread with IsRecovering true for its duration,
 * either by serial number through this helper or at another camera's own address.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dialogs;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Rayfin
{
    public partial class RayfinNetworkVM : ObservableObject
    {
        #region Members

         readonly IDialogService dialog;
        readonly RestHelper restHelper;

         string dns1;
        string dns2;
        RelayCommand<RayfinCameraControlVM> recoverToDHCPCameraCmd;
        RelayCommand enableDHCPCmd;
        RelayCommand<string> recoverToDHCPSerialCmd;
        RelayCommand enableStaticIPCmd;

        string gateway;
        string ipAddress;
        bool isRecovering = false;
        bool isStatic;
        string staticIpAddress;
        string subnetMask;

        #endregion

        public RayfinNetworkVM(RestHelper restHelper, IDialogService dialog)
        {
            this.restHelper = restHelper;
            this.dialog = dialog;
            enableDHCPCmd = new RelayCommand(() => this.restHelper.EnableDHCP());
            enableStaticIPCmd = new RelayCommand(EnableStaticIP);
            // The serial number comes as the command parameter and is handed on to the helper
            // unchanged.
            recoverToDHCPSerialCmd = new RelayCommand<string>(serial => Recover(() => this.restHelper.RecoverToDHCP(serial)));
            // Builds a new RestHelper over a new RayfinIPService holding the given camera's
            // address, so the request goes to that camera rather than to the one this helper
            // targets.
            recoverToDHCPCameraCmd = new RelayCommand<RayfinCameraControlVM>(camera => Recover(() => new RestHelper(new RayfinIPService { IPAddress = camera.Camera.IPAddress }).EnableDHCP()));
        }

        #region Events

        public event EventHandler? IPChanged;

        #endregion

        #region Commands
        private void ModifyCmd()
        {
           EnableStaticIP();
        }

        public RelayCommand EnableDHCPCmd
        {
            get { return enableDHCPCmd; }
        }

        public RelayCommand EnableStaticIPCmd
        {
            get { return enableStaticIPCmd; }
        }
        #endregion

        #region Properties

        public string Gateway
        {
            get => gateway;
            set => Set(ref gateway, value);
        }

       

        /// <summary>
        /// Read-only; only Update sets it, through Set by name, which raises PropertyChanged.
        /// IsStaticIP works the same way.
        /// </summary>
        public string IPAddress => ipAddress;
        public string SubnetMask
        {
            get => subnetMask;
            set => Set(ref subnetMask, value);
        }
        public string StaticIPAddress
        {
            get => staticIpAddress;
            set => Set(ref staticIpAddress, value);
        }
        public string DNS1
        {
            get => dns1;
            set => Set(ref dns1, value);
        }
        public bool IsRecovering => isRecovering;
        /// <summary>
        /// The camera to recover is passed as the command parameter.
        /// </summary>
        public RelayCommand<RayfinCameraControlVM> RecoverToDHCPCameraCmd
        {
            get { return recoverToDHCPCameraCmd; }
        }

        public string DNS2
        {
            get => dns2;
            set => Set(ref dns2, value);
        }
        public bool IsStaticIP => isStatic;
        public RelayCommand<string> RecoverToDHCPSerialCmd
        {
            get { return recoverToDHCPSerialCmd; }
        }

        #endregion

        /// <summary>
        /// Gives the camera the static address entered; the camera then answers there.
        /// </summary>
        private void EnableStaticIP()
        {
            // Sends the fields as they stand; a field never entered or polled goes as null.
            restHelper.SetStaticIP(staticIpAddress, subnetMask, gateway, dns1, dns2);
            // IPChanged carries no data; it is raised as soon as the helper call returns.
            IPChanged?.Invoke(this, EventArgs.Empty);
        }

        private async void Recover(Action recover)
        {
            // IsRecovering has no setter, so Set by name raises PropertyChanged for it.
            Set(nameof(IsRecovering), ref isRecovering, true);
            // The recovery runs on the thread pool, keeping the caller's thread free while it
            // waits; the await resumes here on the captured context.
            await System.Threading.Tasks.Task.Run(recover);
            Set(nameof(IsRecovering), ref isRecovering, false);
        }

        /// <summary>
        /// Shows the addressing the camera reports in a polled state.
        /// </summary>
        public void Update(RayfinState state)
        {
            // Keys are the property names through nameof, as in RayfinControlVM.Update.
            state.Read<string>(nameof(IPAddress), value => Set(nameof(IPAddress), ref ipAddress, value));
            state.Read<bool>(nameof(IsStaticIP), value => Set(nameof(IsStaticIP), ref isStatic, value));
            // The editable static fields are overwritten whenever the state carries them, so text
            // typed between polls is replaced by what the camera reports.
            state.Read<string>(nameof(StaticIPAddress), value => StaticIPAddress = value);
            state.Read<string>(nameof(SubnetMask), value => SubnetMask = value);
            state.Read<string>(nameof(Gateway), value => Gateway = value);
            state.Read<string>(nameof(DNS1), value => DNS1 = value);
            state.Read<string>(nameof(DNS2), value => DNS2 = value);
        }
    }
}
