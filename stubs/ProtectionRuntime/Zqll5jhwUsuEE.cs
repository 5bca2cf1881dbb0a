// Stand-in for com.teldevel.cps.rt.Zqll5jhwUsuEE of the outside code-protection runtime (an
// obfuscated name, kept as Verifier uses it): the limits and switches of a buffer check.
namespace com.teldevel.cps.rt;

public class Zqll5jhwUsuEE
{
    private int maxDepth = 64;
    private int maxTables = 1000000;
    private bool alignmentCheck = true;
    private bool stringEndCheck = true;

    /// <summary>
    /// Whether a string must be followed by a zero byte.
    /// </summary>
    public bool jgx() => stringEndCheck;

    /// <summary>
    /// Whether positions must be aligned to the element size.
    /// </summary>
    public bool jgv() => alignmentCheck;

    /// <summary>
    /// The deepest table nesting that passes.
    /// </summary>
    public int SPePAUqGLM9snXrEHk() => maxDepth;

    /// <summary>
    /// The most tables that one buffer may hold.
    /// </summary>
    public int jgu() => maxTables;

    public void jgw(int value) => maxDepth = value;

    public void PUWrscPBVGWxOpxLQpR7hLqy(bool value) => alignmentCheck = value;

    public void k5AVZvm6S5dvbNra1puXxLmB(bool value) => stringEndCheck = value;

    public void EROFMbuu2h7JWFAbYu(int value) => maxTables = value;
}
