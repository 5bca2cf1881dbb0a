namespace SoldeNia.WPF.Shared.AudioInput;

/// <summary>
/// The audio waveform plot of a show.
/// </summary>
public class WaveformPlotModel
{
    /// <summary>
    /// The channel lanes the plot is reset to; 0 keeps the default lanes.
    /// </summary>
    public int Channels { get; set; }

    /// <summary>
    /// A plot in its reset state, with the given channel lanes.
    /// </summary>
    public static WaveformPlotModel SetupResetModel(int channels) => new() { Channels = channels };
}
