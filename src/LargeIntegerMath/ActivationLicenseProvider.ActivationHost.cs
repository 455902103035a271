namespace LargeIntegerMath
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;

    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        internal enum ActivationMode { None, Expired }

        internal enum RestartAction { None, Restart, Exit }

        /// <summary>
        /// The plain texts the checkers build their registry and file paths from, and the tokens
        /// they replace in the message templates.
        /// </summary>
        internal static class LicenseConstants
        {
            internal const string RegistryBasePath = "Software\\";
            internal static readonly string DataFolderName = Path.DirectorySeparatorChar.ToString();
            internal const string DaysUsedToken = "%DAYSUSED%";
            internal const string DaysLimitToken = "%DAYSLIMIT%";
            internal const string DaysLeftToken = "%DAYSLEFT%";
            internal const string TrialDaysToken = "%TRIALDAYS%";
            internal const string ExpiryDateToken = "%EXPIRYDATE%";
            internal const string CurrentDateToken = "%CURRENTDATE%";
        }

        /// <summary>
        /// One per process: the licence's mode and days used, and what the application does once
        /// the licence has expired.
        /// </summary>
        internal class ActivationHost
        {
            private static readonly ActivationHost instance = new ActivationHost();
            private ActivationMode mode;
            private int daysUsed;

            internal static ActivationHost GetInstance() => instance;
            internal void SetMode(ActivationMode value) => mode = value;
            internal void SetDaysUsed(int value) => daysUsed = value;

            /// <summary>
            /// An expired licence ends the application; until then nothing is asked of it.
            /// </summary>
            internal RestartAction GetRestartAction() => mode == ActivationMode.Expired ? RestartAction.Exit : RestartAction.None;

            internal IntPtr GetMainWindow() => Process.GetCurrentProcess().MainWindowHandle;

            internal void RestartApplication(IntPtr mainWindow) => Application.Restart();

            internal void ExitApplication(IntPtr mainWindow)
            {
                if (mainWindow != IntPtr.Zero)
                    Application.Exit();
                else
                    Environment.Exit(1);
            }
        }

        /// <summary>
        /// Licence data is the context's saved key for the type: base64 of the signed data. Only
        /// data whose signature LicenseRecord accepts, and that it can read, is granted.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            LicenseRecord record = new LicenseRecord();
            byte[] data = null;
            try
            {
                data = Convert.FromBase64String(context.GetSavedLicenseKey(type, null));
            }
            catch
            {
            }

            if (data != null && record.VerifySignature(data) && record.ParseLicenseData(data))
                return new ActivationLicense(type, record.LicenseKey);
            if (allowExceptions)
                throw new LicenseException(type, instance);
            return null;
        }

        /// <summary>
        /// The state is kept per user; nothing in this class asks for the machine-wide hive.
        /// </summary>
        internal static bool UseLocalMachine() => false;

        internal static void ShowMessage(string text) => MessageBox.Show(text);

        /// <summary>
        /// Writes the text as UTF-16 without a byte order mark, as the checkers' own file store does.
        /// </summary>
        internal static void WriteConfigFile(string folder, string name, string text)
        {
            File.WriteAllBytes(Path.Combine(folder, name), Encoding.Unicode.GetBytes(text));
        }

        internal static object iu() => AppDomain.CurrentDomain;

        internal static PkcsRsaProvider ix(string xml)
        {
            PkcsRsaProvider provider = new PkcsRsaProvider();
            provider.FromXmlString(xml);
            return provider;
        }

        internal static bool Zj7K7DYdN(PkcsRsaProvider provider, byte[] data, byte[] signature)
        {
            return provider.VerifyDataWithHash(data, new SHA1CryptoServiceProvider(), signature);
        }

        /// <summary>
        /// One character a flag, in argument order: '1' for true, '0' for false.
        /// </summary>
        internal static string BuildBoolFlags(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth)
        {
            StringBuilder flags = new StringBuilder();
            foreach (bool flag in new bool[] { first, second, third, fourth, fifth, sixth })
                flags.Append(flag ? '1' : '0');
            return flags.ToString();
        }

        internal partial class PkcsRsaProvider
        {
            /// <summary>
            /// Md2, Md4 and Md5 carry the value that PadAndSign writes into byte 13 of the MD
            /// DigestInfo.
            /// </summary>
            public enum DigestType { None = 0, Md2 = 2, Md4 = 4, Md5 = 5, Sha1 = 6 }
        }
    }
}
