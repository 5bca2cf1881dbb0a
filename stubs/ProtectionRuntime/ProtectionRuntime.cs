// Stand-in for com.teldevel.cps.rt.ProtectionRuntime, the entry point of the outside
// code-protection runtime. The runtime itself is not rebuilt: starting it does nothing here.
namespace com.teldevel.cps.rt;

public static class ProtectionRuntime
{
    public static void Initialize()
    {
    }
}
