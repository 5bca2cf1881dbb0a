// Stand-in for com.teldevel.cps.rt.aqh of the outside code-protection runtime (an obfuscated name,
// kept as Verifier uses it): the result of a vector check.
namespace com.teldevel.cps.rt;

public struct aqh
{
    /// <summary>
    /// True when the checked element passed.
    /// </summary>
    public bool UTcgy2KPPpjbuYT9Wh;

    /// <summary>
    /// The position just past the checked element.
    /// </summary>
    public uint jgy;
}
