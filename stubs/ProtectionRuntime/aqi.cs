// Stand-in for com.teldevel.cps.rt.aqi of the outside code-protection runtime (an obfuscated name,
// kept as its callers use it). Its callers only pass it as a delegate parameter and call none of
// its members.
namespace com.teldevel.cps.rt;

public class aqi
{
}
