// Stand-in for com.teldevel.cps.rt.gt80qX0UbVkN9wMN of the outside code-protection runtime (an
// obfuscated name, kept as its callers use it): a byte buffer read as little-endian values, as the
// buffer format that Verifier checks lays them out. It decodes nothing.
using System.Buffers.Binary;

namespace com.teldevel.cps.rt;

public class gt80qX0UbVkN9wMN
{
    private readonly byte[] bytes;

    public gt80qX0UbVkN9wMN(byte[] bytes)
    {
        this.bytes = bytes;
    }

    /// <summary>
    /// The length of the buffer in bytes.
    /// </summary>
    public int jez() => bytes.Length;

    /// <summary>
    /// The position the buffer's data starts at; a buffer made from an array starts at 0.
    /// </summary>
    public int _a4IUvWqiWwKMkgdaG() => 0;

    public sbyte jfa(int index) => (sbyte)bytes[index];

    public byte R8LowycY2(int index) => bytes[index];

    public short zBNTYa87T3SoTT(int index) => BinaryPrimitives.ReadInt16LittleEndian(bytes.AsSpan(index));

    public int xRL2TKA9I6gu(int index) => BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(index));

    public uint Gag5wRdyJVMIL(int index) => BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(index));

    /// <summary>
    /// A copy of length bytes from position on.
    /// </summary>
    public byte[] pwvxPhuYzRiCV(int position, int length) => bytes.AsSpan(position, length).ToArray();
}
