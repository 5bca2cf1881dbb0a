/*
 * Holds the chosen input and output for a stream and forwards start and stop to the selected
 * output. IsStarted mirrors whichever output is selected, by subscribing to that output's
 * IsStartedChanged. Selection changes raise their own events for view models, and the first input
 * and first output are selected at construction.
 */
using SoldeNia.Standard.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Output;

public class StreamOutput : IStreamConfiguration
{
    private bool isStarted;
    private object selectedInput;
    private IStreamOutput selectedOutput;

    public StreamOutput(IEnumerable<object> inputs, IEnumerable<IStreamOutput> outputs)
    {
        Inputs = inputs;
        Outputs = outputs;
        // Empty sequences leave both selections null; StartAsync and StopAsync need an output to
        // be selected.
        selectedInput = inputs.FirstOrDefault();
        // Assigned through the property rather than the field, so the first output is subscribed
        // to.
        SelectedOutput = outputs.FirstOrDefault();
    }

    /// <summary>
    /// The model follows the started state of the output it has selected.
    /// </summary>
    public IStreamOutput SelectedOutput
    {
        get => selectedOutput;
        set
        {
            // Unsubscribed first, so an output that is no longer selected cannot change IsStarted.
            if (selectedOutput != null) selectedOutput.IsStartedChanged -= Item_IsStartedChanged;
            selectedOutput = value;
            if (value != null) value.IsStartedChanged += Item_IsStartedChanged;
            SelectedOutputChanged?.Invoke(this, value);
        }
    }

    public Task StartAsync() => selectedOutput.StartAsync(selectedInput);

    public Task StopAsync() => selectedOutput.StopAsync();

    private void Item_IsStartedChanged(object sender, bool e)
    {
        // IsStarted is not reset when the selection changes; it keeps the last reported state
        // until the newly selected output reports its own.
        IsStarted = e;
    }

    [System.Text.Json.Serialization.JsonIgnore]
    public IEnumerable<double> FrameRates { get; }

    public event System.EventHandler<IStreamOutput> SelectedOutputChanged;

    public IEnumerable<IStreamOutput> Outputs { get; }

    [System.Text.Json.Serialization.JsonIgnore]
    public OutputStream Stream { get; } = new();
    public IEnumerable<object> Inputs { get; }

    public bool IsStarted
    {
        get => isStarted;
        private set
        {
            isStarted = value;
            IsStartedChanged?.Invoke(this, value);
        }
    }

    public event System.EventHandler<bool> IsStartedChanged;

    [System.Text.Json.Serialization.JsonIgnore]
    public virtual IEnumerable<Size> Resolutions { get; }

    public event System.EventHandler<object> SelectedInputChanged;

    [System.Text.Json.Serialization.JsonIgnore]
    public IEnumerable<int> BitRates { get; }
    public object SelectedInput
    {
        get => selectedInput;
        set
        {
            selectedInput = value;
            SelectedInputChanged?.Invoke(this, value);
        }
    }
}
