/*
 * Declares only contracts and plain data for the com.teldevel.cps.rt runtime, with no logic of its
 * own. It covers callbacks that check a value against an aqi context, a result that pairs success
 * with a code, access to contexts, numbered operation and status codes, and native library
 * loading.
 */
using System;

using static com.teldevel.cps.rt.Constants;

namespace com.teldevel.cps.rt
{
    internal delegate bool ContextCheckHandler(aqi context, uint value);

    internal struct CheckResult
    {
        public bool Succeeded;
        public uint Code;
    }

    internal interface IContextProvider
    {
        [System.Runtime.CompilerServices.SpecialName]
        gt80qX0UbVkN9wMN GetContext();
        void SetContext(int index, gt80qX0UbVkN9wMN context);
    }

    /// <summary>
    /// The enum is byte-backed with implicit numbering, so its values run from None at 0 up to
    /// Operation16 at 16.
    /// </summary>
    internal enum RuntimeOperation : byte
    {
        None = 0,
        Operation1,
        Operation2,
        Operation3,
        Operation4,
        Operation5,
        Operation6,
        Operation7,
        Operation8,
        Operation9,
        Operation10,
        Operation11,
        Operation12,
        Operation13,
        Operation14,
        Operation15,
        Operation16,
    }

    internal delegate bool ContextValueCheckHandler(aqi context, byte kind, uint value);

    /// <summary>
    /// The same implicit numbering gives Status17 the value 17, well within the byte range.
    /// </summary>
    internal enum RuntimeStatus : byte
    {
        None = 0,
        Status1,
        Status2,
        Status3,
        Status4,
        Status5,
        Status6,
        Status7,
        Status8,
        Status9,
        Status10,
        Status11,
        Status12,
        Status13,
        Status14,
        Status15,
        Status16,
        Status17,
    }

    internal interface INativeLibraryLoader
    {
        /// <summary>
        /// Handles are nint, so they match the process pointer size on both 32-bit and 64-bit runs.
        /// </summary>
        nint LoadLibrary(string path, int flags);
        void FreeLibrary(nint module);
        nint GetProcAddress(nint module, string name);
        nint GetModuleHandle(string name);
    }

    internal enum ToggleState : int
    {
        Disabled = 0,
        Enabled,
    }
}
