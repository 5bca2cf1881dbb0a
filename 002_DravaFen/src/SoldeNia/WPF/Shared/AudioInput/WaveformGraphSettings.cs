namespace SoldeNia.WPF.Shared.AudioInput;

/// <summary>
/// How a show draws the audio waveform: its plot and the pages it may be zoomed between.
/// </summary>
public class WaveformGraphSettings
{
    public WaveformPlotModel WaveformPlotModel { get; set; }

    public int MinPage { get; set; }

    public int MaxPage { get; set; }
}
