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
    /// On each tick of the timer, sends over the hub, with the output's stream, the latest string the
    /// receiver received since the tick before.
    /// </summary>
    public SignalRSendingService(HubConnection hub, DravaFen.ViewModels.SoldeNiaMultiStreamingVM output, SoldeNia.WPF.Infrastructure.Communication.ISenderReceiver<SoldeNia.WPF.Infrastructure.Communication.CommunicationData> receiver, double intervalMilliseconds)
    {
        this.hub = hub;
        this.output = output;
        receiver.DataReceived += Receiver_DataReceived;
        timer = new System.Timers.Timer(intervalMilliseconds);
        timer.Elapsed += async (s, e) =>
        {
            string data = System.Threading.Interlocked.Exchange(ref lastReceived, null);
            if (data is not null && hub.State == HubConnectionState.Connected)
            {
                await hub.SendAsync("SendData", output.StreamId, data);
            }
        };
        timer.Start();
    }

    private void Receiver_DataReceived(object sender, string e)
    {
        lastReceived = e;
    }
}
