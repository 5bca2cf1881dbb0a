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

    private void Receiver_DataReceived(object sender, string e)
    {
        lastReceived = e;
    }
}
