using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using System;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// SRT output over an encoder and transport. It stays unstarted until a transport is opened.
    /// </summary>
    public class InspectorSRTOutput
    {
        private readonly SymeBex.DVR.Models.IEncoder srt;
        private string address;
        private bool isStarted;
        private SymeBex.DVR.Models.ITransport transport;

        /// <summary>
        /// Fixed to SRT, so it is not saved with the JSON settings.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public SoldeNia.Standard.Enum.TransmissionTypes TransmissionType => SoldeNia.Standard.Enum.TransmissionTypes.SRT;
        private string GetAddress() { return Address; }
        public bool IsStarted { get => isStarted; }
        public string Address { get => address; }

        public Task StartAsync(object input)
        {
            throw new NotImplementedException("gap: issue 16");
        }

        public Task StopAsync()
        {
            throw new NotImplementedException("gap: issue 16");
        }
    }
}
