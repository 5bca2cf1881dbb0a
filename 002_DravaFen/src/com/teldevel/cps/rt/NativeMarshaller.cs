/*
 * Copies values between managed objects and unmanaged memory using an explicit layout model.
 * Primitive types map to fixed sizes with configurable alignments, and structs are laid out field
 * by field through TypeLayout, honouring their Pack and Size. Read and ToBytes wrap ReadAt and
 * Write around a buffer that WithNativeBuffer supplies as an address and size. ReadValue and
 * WriteValue dispatch on the runtime type to a primitive reader or writer and send any other type
 * down the struct path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.teldevel.cps.rt
{
    internal partial struct NativeMarshaller
    {
        /// <summary>
        /// Aligns 2, 4 and 8-byte fields to their own size.
        /// </summary>
        internal static readonly NativeMarshaller Default = new NativeMarshaller(2, 4, 8);

        private readonly byte int16Alignment;
        private readonly byte int32Alignment;
        private readonly byte int64Alignment;

        internal NativeMarshaller(byte int16Align, byte int32Align, byte int64Align)
        {
            // Each alignment must be a power of two because Align masks with alignment - 1. For
            // example, 4 & 3 is 0 and passes, while 6 & 5 is 4 and throws.
            EnsurePowerOfTwo(int16Align, "int16Align");
            int16Alignment = int16Align;
            EnsurePowerOfTwo(int32Align, "int32Align");
            int32Alignment = int32Align;
            EnsurePowerOfTwo(int64Align, "int64Align");
            int64Alignment = int64Align;
        }

        internal byte Int16Alignment => int16Alignment;

        internal byte Int32Alignment => int32Alignment;

        internal byte Int64Alignment => int64Alignment;

        internal T Read<T>(Func<nint, uint, bool> fill) where T : struct
        {
            // The lambda gets a copy of this struct, because a lambda inside a struct's instance
            // member cannot capture this.
            var marshaller = this;
            return WithNativeBuffer<T, T>((address, size) =>
                fill(address, (uint)size) ? marshaller.ReadAt<T>(address) : default(T));
        }

        internal List<byte> ToBytes<T>(T value)
        {
            var marshaller = this;
            return WithNativeBuffer<T, List<byte>>((address, size) =>
            {
                var bytes = new byte[size];
                marshaller.Write(value, address);
                // All size bytes are copied out, so padding bytes between fields come along as
                // well.
                Marshal.Copy(address, bytes, 0, size);
                return bytes.ToList();
            });
        }

        internal T ReadAt<T>(nint address) where T : struct
        {
            // Boxing default(T) gives ReadValue a runtime type to dispatch on, and ReadValue
            // replaces the box through ref with the value it reads.
            object value = default(T);
            var layout = GetLayout(typeof(T));
            ReadValue(ref value, address, layout);
            return (T)value;
        }

        internal void Write<T>(T value, nint address)
        {
            var layout = GetLayout(typeof(T));
            WriteValue(value, address, layout);
        }

        internal void ReadValue(ref object value, nint address, TypeLayout layout)
        {
            // Matched on the full type name; any type not listed, such as a user struct, goes to
            // ReadStruct with the layout.
            switch (value.GetType().FullName)
            {
                case "System.Byte":
                    ReadByte(ref value, address);
                    return;
                case "System.SByte":
                    ReadSByte(ref value, address);
                    return;
                case "System.Boolean":
                    ReadBoolean(ref value, address);
                    return;
                case "System.Int16":
                    ReadInt16(ref value, address);
                    return;
                case "System.UInt16":
                    ReadUInt16(ref value, address);
                    return;
                case "System.Char":
                    ReadChar(ref value, address);
                    return;
                case "System.Int32":
                    ReadInt32(ref value, address);
                    return;
                case "System.UInt32":
                    ReadUInt32(ref value, address);
                    return;
                case "System.Int64":
                    ReadInt64(ref value, address);
                    return;
                case "System.UInt64":
                    ReadUInt64(ref value, address);
                    return;
                default:
                    ReadStruct(ref value, address, layout);
                    return;
            }
        }

        internal TypeLayout GetLayout(Type type)
        {
            // Byte-sized types get size 1 and alignment 1, wider primitives get their size and the
            // configured alignment, and anything else is laid out as a struct.
            switch (type.FullName)
            {
                case "System.SByte":
                case "System.Byte":
                case "System.Boolean":
                    return CreateByteLayout();
                case "System.Int16":
                case "System.Char":
                case "System.UInt16":
                    return CreateInt16Layout();
                case "System.Int32":
                case "System.UInt32":
                    return CreateInt32Layout();
                case "System.Int64":
                case "System.UInt64":
                    return CreateInt64Layout();
                default:
                    return CreateStructLayout(type);
            }
        }

        internal void ReadByte(ref object value, nint address)
        {
            value = Marshal.ReadByte(address);
        }

        private void WriteValue(object value, nint address, TypeLayout layout)
        {
            // Pattern matching on the boxed value picks the writer; any type not matched goes to
            // WriteStruct.
            switch (value)
            {
                case byte byteValue:
                    WriteByte(byteValue, address);
                    return;
                case sbyte sbyteValue:
                    WriteSByte(sbyteValue, address);
                    return;
                case bool boolValue:
                    WriteBoolean(boolValue, address);
                    return;
                case short shortValue:
                    WriteInt16(shortValue, address);
                    return;
                case ushort ushortValue:
                    WriteUInt16(ushortValue, address);
                    return;
                case char charValue:
                    WriteChar(charValue, address);
                    return;
                case int intValue:
                    WriteInt32(intValue, address);
                    return;
                case uint uintValue:
                    WriteUInt32(uintValue, address);
                    return;
                case long longValue:
                    WriteInt64(longValue, address);
                    return;
                case ulong ulongValue:
                    WriteUInt64(ulongValue, address);
                    return;
                default:
                    WriteStruct(value, address, layout);
                    return;
            }
        }

        private static void EnsurePowerOfTwo(byte alignment, string paramName)
        {
            if ((alignment & alignment - 1) != 0)
            {
                throw new ArgumentException("The alignment is not a power of two.", paramName);
            }
        }

        private TypeLayout CreateByteLayout()
        {
            return new TypeLayout(1u, 1);
        }

        private TypeLayout CreateInt16Layout()
        {
            return new TypeLayout(2u, Int16Alignment);
        }

        private TypeLayout CreateInt32Layout()
        {
            return new TypeLayout(4u, Int32Alignment);
        }

        private TypeLayout CreateInt64Layout()
        {
            return new TypeLayout(8u, Int64Alignment);
        }

        /// <summary>
        /// Starts at size 0 and alignment 1 and adds each instance field in the order reflection
        /// returns them, then raises the size to the declared Size. For example, with Default and
        /// fields byte, int, short, the offsets are 0, 4 and 8, the size is 10 and AlignedSize is
        /// 12. With Pack 1 the fields sit at 0, 1 and 5 and the size is 7.
        /// </summary>
        private TypeLayout CreateStructLayout(Type type)
        {
            var layout = TypeLayout.CreateEmpty();
            var pack = (byte)type.StructLayoutAttribute.Pack;
            foreach (var field in type.GetRuntimeFields().Where(f => !f.IsStatic))
            {
                // A nested struct field recurses through GetLayout.
                var fieldLayout = GetLayout(field.FieldType);
                // A Pack of 0 leaves the field's alignment unchanged.
                fieldLayout.LimitAlignment(pack);
                layout.AddField(fieldLayout);
            }
            // This only raises the total, so a declared Size smaller than the fields has no
            // effect.
            layout.EnsureSize((uint)type.StructLayoutAttribute.Size);
            return layout;
        }

        private uint GetSize(Type type)
        {
            // The layout's size rounded up to its alignment; for example, 10 bytes at alignment 4
            // gives 12.
            return GetLayout(type).AlignedSize;
        }

        private void ReadSByte(ref object value, nint address)
        {
            value = (sbyte)Marshal.ReadByte(address);
        }

        private void ReadBoolean(ref object value, nint address)
        {
            // Any non-zero byte reads as true.
            value = Convert.ToBoolean(Marshal.ReadByte(address));
        }

        private void ReadInt16(ref object value, nint address)
        {
            value = Marshal.ReadInt16(address);
        }

        private void ReadUInt16(ref object value, nint address)
        {
            // The same two bytes are read as signed and cast to ushort.
            value = (ushort)Marshal.ReadInt16(address);
        }

        private void ReadChar(ref object value, nint address)
        {
            // The two bytes are taken as one UTF-16 code unit.
            value = (char)Marshal.ReadInt16(address);
        }

        private void ReadInt32(ref object value, nint address)
        {
            value = Marshal.ReadInt32(address);
        }

        private void ReadUInt32(ref object value, nint address)
        {
            value = (uint)Marshal.ReadInt32(address);
        }

        private void ReadInt64(ref object value, nint address)
        {
            value = Marshal.ReadInt64(address);
        }

        private void ReadUInt64(ref object value, nint address)
        {
            value = (ulong)Marshal.ReadInt64(address);
        }

        private void WriteByte(byte value, nint address)
        {
            Marshal.WriteByte(address, value);
        }

        private void WriteSByte(sbyte value, nint address)
        {
            WriteByte((byte)value, address);
        }

        private void WriteBoolean(bool value, nint address)
        {
            // Stored as one byte: 1 for true and 0 for false.
            WriteByte(Convert.ToByte(value), address);
        }

        private void WriteInt16(short value, nint address)
        {
            Marshal.WriteInt16(address, value);
        }

        private void WriteUInt16(ushort value, nint address)
        {
            // The unsigned writers reuse the signed ones with the same bits.
            WriteInt16((short)value, address);
        }

        private void WriteChar(char value, nint address)
        {
            Marshal.WriteInt16(address, value);
        }

        private void WriteInt32(int value, nint address)
        {
            Marshal.WriteInt32(address, value);
        }

        private void WriteUInt32(uint value, nint address)
        {
            WriteInt32((int)value, address);
        }

        private void WriteInt64(long value, nint address)
        {
            Marshal.WriteInt64(address, value);
        }

        private void WriteUInt64(ulong value, nint address)
        {
            WriteInt64((long)value, address);
        }
    }
}
