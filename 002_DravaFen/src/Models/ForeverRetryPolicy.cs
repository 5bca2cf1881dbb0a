using Microsoft.AspNetCore.SignalR.Client;
using System.Windows;

namespace DravaFen.Models
{
    /// <summary>
    /// Implements the SignalR client retry policy, so the hub connection asks it for each reconnect
    /// delay.
    /// </summary>
    public class ForeverRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            throw new NotImplementedException("gap: issue 11");
        }
    }
}
