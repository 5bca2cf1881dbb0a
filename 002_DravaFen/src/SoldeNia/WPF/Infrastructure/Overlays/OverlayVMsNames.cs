namespace SoldeNia.WPF.Infrastructure.Overlays;

/// <summary>
/// The overlay names that an on-screen display message may carry.
/// </summary>
public static class OverlayVMsNames
{
    public const string MachineLearningVideoTransition = "MachineLearningVideoTransition";
    public const string MachineLearningWarningTransition = "MachineLearningWarningTransition";
}
