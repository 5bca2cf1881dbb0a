/*
 * Holds the camera's system values as read-only bindable properties: temperatures, humidity,
 * versions, serial number, storage, link speed, NTP server and time zone. Update copies them from
 * a polled state with one Read call per property, and each call looks up the key that is the
 * property's name.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.API.Interfaces;
using SymeBex.FenreRia.Models;
using System;

namespace DravaFen.Features.Rayfin
{
    public class SystemInfoVM : ObservableObject
    {
        private double ambientTemp;

        private double cpuTemp;

        private string firmwareVersion;

        private string generation;

        private double humidity;

        private int networkLinkSpeed;

        private string ntpServerAddress;

        private string romVersion;

        private string serialNumber;

        /// <summary>
        /// Shown as DiskSpaceRemainingGB, which is also the key it is read under from the state.
        /// </summary>
        private double storageSpace;

        private string teensyState;

        private string timeZone;

        private string version;

        /// <summary>
        /// Shown as TotalDiskSpaceGB, which is the key it is read under.
        /// </summary>
        private double totalStorageSpace;

        public string TimeZone => timeZone;

        public string TeensyState => teensyState;

        public string SerialNumber => serialNumber;

        public double DiskSpaceRemainingGB => storageSpace;

        public double Humidity => humidity;

        public int NetworkLinkSpeed => networkLinkSpeed;

        public string FirmwareVersion => firmwareVersion;

        public string RomVersion => romVersion;

        public string Version => version;

        public string Generation => generation;

        public double TotalDiskSpaceGB => totalStorageSpace;

        public double CPUTemp => cpuTemp;

        public double AmbientTemp => ambientTemp;

        public string NtpServer => ntpServerAddress;

        /// <summary>
        /// Shows the values of a polled state; values the state doesn't hold stay as they were.
        /// </summary>
        public void Update(RayfinState state)
        {
            // Order doesn't matter here, since each Read touches only its own field.
            Read(state, nameof(AmbientTemp), ref ambientTemp);
            Read(state, nameof(CPUTemp), ref cpuTemp);
            Read(state, nameof(FirmwareVersion), ref firmwareVersion);
            Read(state, nameof(Generation), ref generation);
            Read(state, nameof(Humidity), ref humidity);
            Read(state, nameof(NetworkLinkSpeed), ref networkLinkSpeed);
            Read(state, nameof(NtpServer), ref ntpServerAddress);
            Read(state, nameof(RomVersion), ref romVersion);
            Read(state, nameof(SerialNumber), ref serialNumber);
            Read(state, nameof(DiskSpaceRemainingGB), ref storageSpace);
            Read(state, nameof(TeensyState), ref teensyState);
            Read(state, nameof(TimeZone), ref timeZone);
            Read(state, nameof(Version), ref version);
            Read(state, nameof(TotalDiskSpaceGB), ref totalStorageSpace);
        }

        /// <summary>
        /// The key is the name passed, so renaming a property changes the key that is looked up.
        /// Example: Read(state, "CPUTemp", ref cpuTemp) reads the key CPUTemp as a double.
        /// </summary>
        private void Read<T>(RayfinState state, string name, ref T field)
        {
            if (state.TryGet(name, out T value))
            {
                // Set raises PropertyChanged for the name only when the value differs from the
                // field.
                Set(name, ref field, value);
            }
        }
    }
}
