// Stand-in for com.teldevel.cps.rt.Constants of the outside code-protection runtime. Its callers
// import it with `using static` and use none of its members, so it holds none.
namespace com.teldevel.cps.rt;

public static class Constants
{
}
