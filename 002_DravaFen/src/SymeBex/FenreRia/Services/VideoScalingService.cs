namespace SymeBex.FenreRia.Services;

public class VideoScalingService
{
}
