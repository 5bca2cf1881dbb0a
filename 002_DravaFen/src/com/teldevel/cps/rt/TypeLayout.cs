/*
 * Builds the size, alignment and field offsets of a type in the way a C struct is laid out. Each
 * added field goes at the next offset that is a multiple of its alignment, and the whole layout
 * takes the largest field alignment.
 */
using System;
using System.Collections.Generic;

namespace com.teldevel.cps.rt
{
    internal class TypeLayout
    {
        internal uint size;
        internal byte alignment;
        internal List<(TypeLayout Layout, uint Offset)> fields;

        internal TypeLayout(uint size, byte alignment)
        {
            this.size = size;
            this.alignment = alignment;
            fields = new List<(TypeLayout Layout, uint Offset)>();
        }

        /// <summary>
        /// The size rounded up to the alignment, so the layout ends on an alignment boundary.
        /// </summary>
        internal uint AlignedSize => Align(size, alignment);

        internal static TypeLayout CreateEmpty()
        {
            return new TypeLayout(0u, 1);
        }

        internal uint AddField(TypeLayout field)
        {
            alignment = Math.Max(alignment, field.alignment);
            // For example, with size 1 and an int of alignment 4, the offset is 4 and the size
            // becomes 8.
            uint offset = Align(size, field.alignment);
            size = offset + field.AlignedSize;
            fields.Add((field, offset));
            return offset;
        }

        internal void LimitAlignment(byte pack)
        {
            if (pack != 0)
            {
                alignment = Math.Min(pack, alignment);
            }
        }

        internal void EnsureSize(uint minimumSize)
        {
            size = Math.Max(minimumSize, size);
        }

        private static uint Align(uint value, byte alignment)
        {
            // Rounds up to a multiple of a power-of-two alignment: Align(5, 4) is (5 + 3) & ~3,
            // which is 8.
            return (value + (alignment - 1u)) & ~(alignment - 1u);
        }
    }
}
