/*
 * Declares the ole32 calls that start and end COM on the calling thread, with their COINIT flags
 * and HRESULT constants. mCoInitialize passes the flags to CoInitializeEx with a null reserved
 * pointer and returns its HRESULT for comparison with Win32HResult, and mCoUninitialize ends it.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrabex.Tools.COMTools
{
    /// <summary>
    /// Win32 COM API wrappers
    /// </summary>
    public class BaseWrapper
    {
        /// <summary>
        /// CoInitializeEx flags (COINIT)
        /// </summary>
        [Flags]
        public enum CoInitializeInit : uint
        {
            /// <summary>
            /// This is zero and adds no bit, so any value without COINIT_APARTMENTTHREADED selects
            /// the multithreaded apartment.
            /// </summary>
            COINIT_MULTITHREADED = 0x0,
            COINIT_APARTMENTTHREADED = 0x2,
            COINIT_DISABLE_OLE1DDE = 0x4,
            COINIT_SPEED_OVER_MEMORY = 0x8,
        }

        /// <summary>
        /// HRESULT values
        /// </summary>
        public static class Win32HResult
        {
            public const uint S_OK = 0x0;
            public const uint S_FALSE = 0x1;
            public const uint RPC_E_CHANGED_MODE = 0x80010106;
        }

        /// <summary>
        /// ole32 calls
        /// </summary>
        public static class COMToolsWr
        {
            [DllImport("ole32.dll")]
            private static extern uint CoInitializeEx(IntPtr pvReserved, uint dwCoInit);

            [DllImport("ole32.dll")]
            private static extern void CoUninitialize();

            public static uint mCoInitialize(CoInitializeInit enInit)
            {
                // The uint return lets HRESULTs above 0x7FFFFFFF, such as RPC_E_CHANGED_MODE,
                // compare directly with the uint constants.
                return CoInitializeEx(IntPtr.Zero, (uint)enInit);
            }

            public static void mCoUninitialize()
            {
                CoUninitialize();
            }
        }
    }
}
