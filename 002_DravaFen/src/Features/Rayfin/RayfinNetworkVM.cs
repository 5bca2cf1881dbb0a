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
        RelayCommand<RayfinCameraControlVM> enableDHCPCameraCmd;
        RelayCommand enableDHCPCmd;
        RelayCommand<string> enableDHCPSerialCmd;
        RelayCommand enableStaticIPCmd;

        string gateway;
        string ipAddress;
        bool isRecovering = false;
        bool isStatic;
        string staticIpAddress;
        string subnetMask;

        #endregion

        #region Events

        public event EventHandler? IPChanged;

        #endregion

        #region Commands
        /// <summary>
        /// Modifying the settings goes through the same path as enabling a static IP.
        /// </summary>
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

        public string Gateway => gateway;

       

        public string IPAddress => ipAddress;
        public string SubnetMask => subnetMask;
        public string StaticIPAddress => staticIpAddress;
        public string DNS1 => dns1;
        public bool IsRecovering => isRecovering;
        /// <summary>
        /// Exposed name differs from the backing field enableDHCPCameraCmd; the camera to recover
        /// is passed as the command parameter.
        /// </summary>
        public RelayCommand<RayfinCameraControlVM> RecoverToDHCPCameraCmd
        {
            get { return enableDHCPCameraCmd; }
        }

        public string DNS2 => dns2;
        /// <summary>
        /// True when the camera uses static addressing instead of DHCP.
        /// </summary>
        public bool IsStaticIP => isStatic;
        /// <summary>
        /// Takes a string command parameter, unlike the camera-based recovery command.
        /// </summary>
        public RelayCommand<string> RecoverToDHCPSerialCmd
        {
            get { return enableDHCPSerialCmd; }
        }

        #endregion

        private void EnableStaticIP()
        {
            throw new NotImplementedException("gap: issue 18");
        }
    }
}
