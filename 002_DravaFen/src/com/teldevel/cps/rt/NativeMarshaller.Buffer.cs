// Stand-in for the missing part of the partial struct NativeMarshaller of the outside
// code-protection runtime: the native buffer and the struct reader and writer that the other part
// calls. A partial part, so it stays in the program's assembly beside the other.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace com.teldevel.cps.rt
{
    internal partial struct NativeMarshaller
    {
        /// <summary>
        /// Hands the action a zeroed block of unmanaged memory the laid-out size of T, and frees
        /// the block when the action returns.
        /// </summary>
        private TResult WithNativeBuffer<T, TResult>(Func<nint, int, TResult> action)
        {
            int size = (int)GetSize(typeof(T));
            nint address = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(new byte[size], 0, address, size);
                return action(address, size);
            }
            finally
            {
                Marshal.FreeHGlobal(address);
            }
        }

        /// <summary>
        /// Reads each field at its offset in the layout, in the order CreateStructLayout placed
        /// them, into the boxed struct.
        /// </summary>
        private void ReadStruct(ref object value, nint address, TypeLayout layout)
        {
            var fields = InstanceFields(value.GetType());
            for (int index = 0; index < fields.Length; index++)
            {
                object fieldValue = fields[index].GetValue(value);
                ReadValue(ref fieldValue, address + (nint)layout.fields[index].Offset, layout.fields[index].Layout);
                fields[index].SetValue(value, fieldValue);
            }
        }

        private void WriteStruct(object value, nint address, TypeLayout layout)
        {
            var fields = InstanceFields(value.GetType());
            for (int index = 0; index < fields.Length; index++)
            {
                WriteValue(fields[index].GetValue(value), address + (nint)layout.fields[index].Offset, layout.fields[index].Layout);
            }
        }

        private static FieldInfo[] InstanceFields(Type type)
        {
            return type.GetRuntimeFields().Where(f => !f.IsStatic).ToArray();
        }
    }
}
