// Stand-in for the delegates Du1_SLxVAp76_SxJKHC43Hi and SYMoLur5jCf5RzbxhMwCHEZ of the outside
// code-protection runtime (obfuscated names, kept as Verifier uses them). They take a Verifier,
// so they stay in the program's assembly beside it.
namespace com.teldevel.cps.rt
{
    /// <summary>
    /// Checks the table or string at a position; false means the buffer is bad.
    /// </summary>
    internal delegate bool Du1_SLxVAp76_SxJKHC43Hi(Verifier verifier, uint position);

    /// <summary>
    /// Checks a union value of the given type at a position; false means the buffer is bad.
    /// </summary>
    internal delegate bool SYMoLur5jCf5RzbxhMwCHEZ(Verifier verifier, byte unionType, uint position);
}
