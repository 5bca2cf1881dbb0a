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
        /// <summary>
        /// At once, then after 2 and 10 seconds, then every 30 seconds for as long as it takes: it
        /// never gives up.
        /// </summary>
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            return retryContext.PreviousRetryCount switch
            {
                0 => TimeSpan.Zero,
                1 => TimeSpan.FromSeconds(2),
                2 => TimeSpan.FromSeconds(10),
                _ => TimeSpan.FromSeconds(30)
            };
        }
    }
}
