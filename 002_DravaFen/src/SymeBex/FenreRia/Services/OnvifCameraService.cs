namespace SymeBex.FenreRia.Services;

public class OnvifCameraService
{
}
