/*
 * A stream output that starts from an input object, stops, and raises an event when its started
 * state changes.
 */
using System;
using System.Threading.Tasks;

namespace DravaFen.Features.Output
{
    public interface IStreamOutput
    {
        event EventHandler<bool> IsStartedChanged;
        Task StartAsync(object input);
        bool IsStarted { get; }
        Task StopAsync();
    }
}
