using System.Runtime.InteropServices;

namespace SoldeNia.WPF.Shared.Medialooks
{
    public static class ComObjectExtensions
    {
        /// <summary>
        /// Releases an event object handed over by the SDK; null and plain .NET objects are left alone.
        /// </summary>
        public static void ReleaseComObj(this object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }
    }
}
