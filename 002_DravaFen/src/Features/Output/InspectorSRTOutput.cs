/*
 * Wraps an encoder and its transport as a stream output. Starting hands the input, cast to
 * IMPlugins, to the encoder, and the started state follows the transport's connect and disconnect
 * events. Stopping stops the encoder and reports not started at once, without waiting for a
 * disconnect.
 */
using SymeBex.DVR.Models;
using SymeBex.DVR.ViewModels;
using System;
using System.Text.Json.Serialization;
using MPLATFORMLib;

namespace DravaFen.Features.Output
{
    public class InspectorSRTOutput : IStreamOutput
    {
        private readonly SymeBex.DVR.Models.IEncoder srt;
        private string address;
        private bool isStarted;
        private SymeBex.DVR.Models.ITransport transport;

        public InspectorSRTOutput(SymeBex.DVR.Models.IEncoder srt, SymeBex.DVR.Models.ITransport transport, string address)
        {
            this.srt = srt;
            this.transport = transport;
            this.address = address;
            // StartAsync itself never marks the output as started; only the transport's Connected
            // event does.
            transport.Connected += (s, e) => SetIsStarted(true);
            transport.Disconnected += (s, e) => SetIsStarted(false);
        }

        public event EventHandler<bool> IsStartedChanged;

        /// <summary>
        /// Encodes the input, a preview or a mixer; the output counts as started once its transport
        /// connects.
        /// </summary>
        public Task StartAsync(object input) => srt.StartAsync((IMPlugins)input);

        public async Task StopAsync()
        {
            await srt.StopAsync();
            // Reported even when the transport also raises Disconnected, so listeners may receive
            // false twice.
            SetIsStarted(false);
        }

        private void SetIsStarted(bool value)
        {
            isStarted = value;
            IsStartedChanged?.Invoke(this, value);
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public SoldeNia.Standard.Enum.TransmissionTypes TransmissionType => SoldeNia.Standard.Enum.TransmissionTypes.SRT;
        private string GetAddress() { return Address; }
        public bool IsStarted { get => isStarted; }
        public string Address { get => address; }
    }
}
