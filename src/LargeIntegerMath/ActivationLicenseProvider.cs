/*
 * Declares the constants, static and per-instance state, and Windows native imports for a
 * LicenseProvider subclass that is hidden from the designer. The class holds the window, process,
 * module, file and network-adapter calls and the key, salt, path and text fields, but no logic
 * that ties them together.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Management;
namespace LargeIntegerMath
{
    [DesignTimeVisible(false)]
   internal partial class ActivationLicenseProvider : LicenseProvider
   {
        /// <summary>
        /// Scales a non-negative 31-bit integer into the range [0, 1): for example, 1073741824
        /// times this gives 0.5; the half constant is half of one such step.
        /// </summary>
        private const double randomScale= 1.0 / 2147483648.0;
        private const double randomScaleHalf = 0.5 / 2147483648.0;
        private const UInt32 seedMultiplierA= 0x32378FC7;
        private const UInt32 seedMultiplierB= 0xD55F8767;
        private const UInt32 seedMultiplierC = 0x104AA1AD;
        /// <summary>
        /// These masks select single bits, bit 30 and bit 31, which is the sign bit when the value
        /// is read as an int.
        /// </summary>
        private const UInt32 bit30Mask = 0x40000000;
        private const UInt32 bit31Mask = 0x80000000;
        /// <summary>
        /// flagA equals flagC (1) and flagB equals flagD (2), so a comparison by value cannot tell
        /// these pairs apart.
        /// </summary>
        private const UInt32 flagA = 0x00000001;
        private const UInt32 flagB = 0x00000002;
        private const UInt32 flagC = 1;
        private const UInt32 flagD = 2;
        private const UInt32 flagE = 3;
        private const UInt32 flagF = 4;
        [DllImport("user32.dll")]
        internal static extern bool EnableWindow(IntPtr hWnd, bool enable);
        /// <summary>
        /// referenceTime is a DateTime boxed as object, set to the file-time epoch in local time,
        /// so reading it needs an unboxing cast.
        /// </summary>
        internal static object sharedState = null, referenceTime = DateTime.FromFileTime(0L);
        internal static object SyncRoot = null;
        private static SortedList licenseTable= null, licenseIndex = null;
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        internal static extern int GetModuleFileName(HandleHolder hModule, StringBuilder lpFilename, int nSize);
        internal static byte[] KeyBytes = null;
        /// <summary>
        /// These five fields belong to each instance and start at zero, unlike the static fields.
        /// </summary>
        private uint stateA= 0, stateB = 0, stateC = 0, stateD = 0, stateE = 0;
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr hProcess, int uExitCode);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();
        internal static byte[] KeyMaterial = null, SaltBytes = null;
        internal static string DataPath = null, ConfigText = null, secretText = null; private static string modulePath = "";
        [DllImport("kernel32", SetLastError = true)]
        static extern UInt32 GetFileSize(UInt32 hFile, IntPtr lpFileSizeHigh);
        [DllImport("kernel32", SetLastError = true)]
        static extern UInt32 ReadFile(UInt32 hFile, [Out] Byte[] lpBuffer, UInt32 nNumberOfBytesToRead, ref UInt32 lpNumberOfBytesRead, IntPtr lpOverlapped);
        [DllImport("kernel32", SetLastError = true)]
        static extern UInt32 CreateFile(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, IntPtr lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("Kernel32.dll")]
        static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WriteFile(UInt32 hFile, Byte[] lpBuffer, UInt32 nNumberOfBytesToWrite, ref UInt32 lpNumberOfBytesWritten, IntPtr lpOverlapped);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(UInt32 hObject);
        private static string keyValue = "", serverName= "", token= "", signature = "", tag = ""
                                    , label= "";
        /// <summary>
        /// Each flag pairs with the string of the same stem on the line above, so an empty string
        /// can be told apart from a value that was never set.
        /// </summary>
        private static bool keyValueSet = false, serverNameSet = false, tokenSet= false, signatureSet= false, tagSet = false, labelSet= false;
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref Int64 pOutBufLen);
    }
}
