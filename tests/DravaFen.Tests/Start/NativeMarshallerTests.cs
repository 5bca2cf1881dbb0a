using System.Runtime.InteropServices;
using com.teldevel.cps.rt;
using Xunit;

namespace DravaFen.Tests.Start;

public class NativeMarshallerTests
{
    [StructLayout(LayoutKind.Sequential)]
    struct ByteThenInt { public byte A; public int B; }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct PackedByteThenInt { public byte A; public int B; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    struct SizedByteThenInt { public byte A; public int B; }

    [StructLayout(LayoutKind.Sequential)]
    struct Inner { public char C; public bool Flag; }

    [StructLayout(LayoutKind.Sequential)]
    struct Mixed { public sbyte S; public ushort U; public Inner In; public long L; public uint N; }

    [Fact]
    public void StructLayoutFollowsFieldAlignmentPackAndSize()
    {
        var layout = NativeMarshaller.Default.GetLayout(typeof(ByteThenInt));
        Assert.Equal(new uint[] { 0, 4 }, layout.fields.Select(f => f.Offset));
        Assert.Equal(8u, layout.AlignedSize);

        var packed = NativeMarshaller.Default.GetLayout(typeof(PackedByteThenInt));
        Assert.Equal(new uint[] { 0, 1 }, packed.fields.Select(f => f.Offset));
        Assert.Equal(5u, packed.AlignedSize);

        Assert.Equal(16u, NativeMarshaller.Default.GetLayout(typeof(SizedByteThenInt)).AlignedSize);
    }

    [Fact]
    public void StructWrittenToBytesReadsBackTheSame()
    {
        var value = new Mixed { S = -1, U = 0xFFFF, In = new Inner { C = 'x', Flag = true }, L = -2, N = 0xFFFFFFFF };

        var bytes = NativeMarshaller.Default.ToBytes(value).ToArray();

        // sbyte at 0, ushort at 2, the inner struct (char, bool) at 4, long at 8, uint at 16; size 24.
        Assert.Equal(24, bytes.Length);
        Assert.Equal(0xFF, bytes[0]);
        Assert.Equal(0, bytes[1]);
        Assert.Equal((byte)'x', bytes[4]);
        Assert.Equal(1, bytes[6]);
        Assert.Equal(-2L, BitConverter.ToInt64(bytes, 8));
        var read = NativeMarshaller.Default.Read<Mixed>((address, size) =>
        {
            Marshal.Copy(bytes, 0, address, (int)size);
            return true;
        });
        Assert.Equal(value, read);
    }

    [Fact]
    public void ReadGivesDefaultWhenTheFillFails()
    {
        Assert.Equal(default(Mixed), NativeMarshaller.Default.Read<Mixed>((address, size) =>
        {
            Marshal.WriteByte(address, 7);
            return false;
        }));
    }

    [Fact]
    public void AlignmentThatIsNotAPowerOfTwoIsRefused()
    {
        Assert.Throws<ArgumentException>(() => new NativeMarshaller(2, 6, 8));
    }
}
