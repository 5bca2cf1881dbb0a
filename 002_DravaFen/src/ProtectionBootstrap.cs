/// <summary>
/// Forwards one Initialize call to ProtectionRuntime.Initialize and holds no state.
/// </summary>
internal class ProtectionBootstrap
{
    internal static void Initialize()
    {
        com.teldevel.cps.rt.ProtectionRuntime.Initialize();
    }
}
