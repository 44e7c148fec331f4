/*
 * Wraps the Windows function WNetAddConnection2 from mpr.dll to open a connection to a UNC share.
 * ConnectANetShare fills a single resource description and returns the function's result code
 * unchanged. The code is zero on success and otherwise a Win32 error code that the caller can turn
 * into a message.
 */
using System.Runtime.InteropServices;

namespace PdfCenter.UI.Helper.NetShares
{
    public static class NetShareAPI
    {
        /// <summary>
        /// Provides a struct to provide access to WNetAddConnection2 command
        /// </summary>
        private struct NetResource
        {
            /// <summary>
            /// Field order must match the native structure, since the struct is marshalled in
            /// declaration order.
            /// </summary>
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;

            [MarshalAs(UnmanagedType.LPStr)] public string lpLocalName;

            [MarshalAs(UnmanagedType.LPStr)] public string lpRemoteName;

            [MarshalAs(UnmanagedType.LPStr)] public string lpComment;

            [MarshalAs(UnmanagedType.LPStr)] public string lpProvider;
        }


        /// <summary>
        /// Provides a WIN32 import for WNetAddConnection2.
        /// Establishes a connection to a network resource and can redirect a local device to the network resource.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2A", CharSet = CharSet.Auto)]
        private static extern int WNetAddConnection2A(
            [MarshalAs(UnmanagedType.LPArray)] NetResource[] lpNetResource,
            [MarshalAs(UnmanagedType.LPStr)] string lpPassword,
            [MarshalAs(UnmanagedType.LPStr)] string lpUserName,
            int dwFlags);

        /// <summary>
        /// Connect a local path to a network share folder
        /// </summary>
        /// <param name="sharePath">UNC path to the network share folder</param>
        /// <param name="userName">Name of the user who have access permission</param>
        /// <param name="password">Password of the user who have access permission</param>
        /// <returns></returns>
        public static int ConnectANetShare(string sharePath, string userName = null, string password = null)
        {
            // A one-element array is passed because the parameter is marshalled as an array, which
            // hands the native function a pointer to its first element.
            NetResource[] nrs = new NetResource[1];
            nrs[0].lpRemoteName = sharePath;
            // An empty local name makes the connection without mapping a drive letter to the
            // share.
            nrs[0].lpLocalName = string.Empty;
            nrs[0].dwType = 0x00000001;
            nrs[0].dwDisplayType = 0;
            nrs[0].dwScope = 0;
            nrs[0].dwUsage = 0;
            nrs[0].lpComment = string.Empty;
            nrs[0].lpProvider = string.Empty;
            return WNetAddConnection2A(nrs, password, userName, 0);
        }
    }
}
