using com.teldevel.cps.rt;
using Xunit;

namespace DravaFen.Tests.Start;

public class VerifierTests
{
    /// <summary>
    /// A root offset at 0, then at vtablePosition a vtable (size 6, table size 8, one field at 4),
    /// the table 8 bytes after it, and the string "hi" with its zero terminator 8 bytes after that.
    /// </summary>
    static byte[] BufferWithString(int vtablePosition)
    {
        var bytes = new byte[vtablePosition + 28];
        int table = vtablePosition + 8;
        BitConverter.TryWriteBytes(bytes.AsSpan(0), table);
        BitConverter.TryWriteBytes(bytes.AsSpan(vtablePosition), (short)6);
        BitConverter.TryWriteBytes(bytes.AsSpan(vtablePosition + 2), (short)8);
        BitConverter.TryWriteBytes(bytes.AsSpan(vtablePosition + 4), (short)4);
        BitConverter.TryWriteBytes(bytes.AsSpan(table), 8);
        BitConverter.TryWriteBytes(bytes.AsSpan(table + 4), 4);
        BitConverter.TryWriteBytes(bytes.AsSpan(table + 8), 2);
        bytes[table + 12] = (byte)'h';
        bytes[table + 13] = (byte)'i';
        return bytes;
    }

    static bool VerifyRequiredString(Verifier verifier, uint table) =>
        verifier.VerifyTableStart(table) && verifier.VerifyString(table, 4, true) && verifier.VerifyTableEnd(table);

    static Verifier For(byte[] bytes) => new Verifier(new gt80qX0UbVkN9wMN(bytes), null);

    [Fact]
    public void TableWithRequiredStringPasses()
    {
        Assert.True(For(BufferWithString(4)).VerifyBuffer(null, false, VerifyRequiredString));
    }

    [Fact]
    public void TableWhoseVtableLiesPastShortRangeIsStillRead()
    {
        Assert.True(For(BufferWithString(32772)).VerifyBuffer(null, false, VerifyRequiredString));
    }

    [Fact]
    public void AbsentFieldPassesOnlyWhenOptional()
    {
        var verifier = For(BufferWithString(4));
        Assert.True(verifier.VerifyBuffer(null, false, (v, table) => v.VerifyString(table, 6, false)));
        Assert.False(verifier.VerifyBuffer(null, false, (v, table) => v.VerifyString(table, 6, true)));
    }

    [Fact]
    public void StringWithoutTerminatorFailsUnlessTheCheckIsOff()
    {
        var bytes = BufferWithString(4);
        bytes[26] = (byte)'!';
        Assert.False(For(bytes).VerifyBuffer(null, false, VerifyRequiredString));
        Assert.True(For(bytes).SetStringEndCheck(false).VerifyBuffer(null, false, VerifyRequiredString));
    }

    [Fact]
    public void BadBuffersAreRejected()
    {
        // Identifier: the four bytes after the root offset must match, and it must be four long.
        Assert.False(For(BufferWithString(4)).VerifyBuffer("ABCD", false, VerifyRequiredString));
        Assert.Throws<ArgumentException>(() => For(BufferWithString(4)).VerifyBuffer("ABC", false, VerifyRequiredString));
        // Size prefix: it must equal the length of what follows it.
        var prefixed = new byte[4].Concat(BufferWithString(4)).ToArray();
        BitConverter.TryWriteBytes(prefixed.AsSpan(0), prefixed.Length - 4);
        Assert.True(For(prefixed).VerifyBuffer(null, true, VerifyRequiredString));
        BitConverter.TryWriteBytes(prefixed.AsSpan(0), prefixed.Length);
        Assert.False(For(prefixed).VerifyBuffer(null, true, VerifyRequiredString));
        // Limits: one table is one level deep.
        Assert.False(For(BufferWithString(4)).SetMaxDepth(0).VerifyBuffer(null, false, VerifyRequiredString));
        Assert.False(For(BufferWithString(4)).SetMaxTables(0).VerifyBuffer(null, false, VerifyRequiredString));
        // A root offset pointing past the end.
        var outside = BufferWithString(4);
        BitConverter.TryWriteBytes(outside.AsSpan(0), 400);
        Assert.False(For(outside).VerifyBuffer(null, false, VerifyRequiredString));
    }
}
