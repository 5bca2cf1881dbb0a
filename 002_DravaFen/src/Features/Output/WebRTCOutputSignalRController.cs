/*
 * An empty class with no members or behavior.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System.Collections.Concurrent;

namespace DravaFen.Features.Output
{
    public class WebRTCOutputSignalRController
    {
    }
}
