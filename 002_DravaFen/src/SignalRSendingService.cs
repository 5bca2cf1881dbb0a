using GalaSoft.MvvmLight;
using Microsoft.AspNetCore.SignalR.Client;

/// <summary>
/// Holds only the latest payload received. Each new value overwrites the previous one, and nothing
/// is queued.
/// </summary>
public class SignalRSendingService : ObservableObject
{
    private readonly HubConnection hub;
    private readonly DravaFen.ViewModels.SoldeNiaMultiStreamingVM output;
    private readonly System.Timers.Timer timer;
    private string lastReceived;

    /// <summary>
    /// On each tick of the timer, at the output's data rate, sends over the hub, under the output's
    /// stream id once it streams, the latest string the receiver received since the tick before.
    /// </summary>
    public SignalRSendingService(HubConnection hub, DravaFen.ViewModels.SoldeNiaMultiStreamingVM output, SoldeNia.WPF.Infrastructure.Communication.ISenderReceiver<SoldeNia.WPF.Infrastructure.Communication.CommunicationData> receiver)
    {
        this.hub = hub;
        this.output = output;
        receiver.DataReceived += Receiver_DataReceived;
        timer = new System.Timers.Timer(Interval);
        timer.Elapsed += async (s, e) =>
        {
            string data = System.Threading.Interlocked.Exchange(ref lastReceived, null);
            if (data is not null && output.StreamId is not null && hub.State == HubConnectionState.Connected)
            {
                await hub.SendAsync("SendData", output.StreamId, data);
            }
        };
        timer.Start();
        // The stream's data rate, as it is restored or changed.
        output.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(output.DataEmbedFrequency)) timer.Interval = Interval;
        };
    }

    private double Interval => 1000.0 / output.DataEmbedFrequency;

    private void Receiver_DataReceived(object sender, string e)
    {
        lastReceived = e;
    }
}
