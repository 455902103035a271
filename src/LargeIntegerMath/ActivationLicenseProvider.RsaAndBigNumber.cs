/*
 * Provides a trial-day counter that runs on a timer tick, several small licensing helper types, an
 * RSA provider with PKCS #1 v1.5-style padding, and the constructors and operators of the
 * big-integer type it computes with. On each tick the day counter is incremented and then saved,
 * as one serialized string, to the registry, to a file beside the assembly and to a file under the
 * common application data folder. Once the counter reaches the configured limit, the application
 * is marked expired and may be restarted, exited, disabled or terminated. PkcsRsaProvider keeps
 * every key part as a BigNumber, and every padded operation builds a full-length block before
 * calling EncryptRaw or DecryptRaw, both of which use ModPow.
 */
namespace LargeIntegerMath
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using System.Xml;
    using System.ComponentModel.Design;

    internal partial class ActivationLicenseProvider: System.ComponentModel.LicenseProvider
    { 
        private partial class RenewalChecker {
            /// <summary>
            /// Timer callback that counts one more day used, saves the state to three stores, and
            /// applies the expiry actions once the limit is reached; timerState is not read.
            /// </summary>
            internal void OnTimerTick(object timerState) {
                string basePath;
                string subKeyName;
                Microsoft.Win32.RegistryKey hive;
                Microsoft.Win32.RegistryKey key;
                System.IO.FileStream stream;
                byte[] data;
                int daysLeft;
                string message;
                // Everything runs under SyncRoot, so a tick cannot interleave its counter update
                // and writes with other code that takes the same lock.
                lock (ActivationLicenseProvider.SyncRoot) {
                    // The incremented count is reported to ActivationHost before any save, so the
                    // host sees the new value even if every save fails.
                    state.IntValue1++;
                    ActivationHost.GetInstance().SetDaysUsed(state.IntValue1);
                    try {
                        // Each of the three saves has its own try/catch, so a failure in the
                        // registry does not stop the two file writes, and no exception leaves the
                        // callback.
                        basePath = ActivationLicenseProvider.LicenseConstants.RegistryBasePath;
                        subKeyName = ActivationLicenseProvider.secretText + Support.StringTable.LookupString(10928);
                        hive = Microsoft.Win32.Registry.CurrentUser;
                        // The hive is chosen again before each registry call: LocalMachine when
                        // UseLocalMachine returns true, otherwise CurrentUser.
                        if (ActivationLicenseProvider.UseLocalMachine()) {
                            hive = Microsoft.Win32.Registry.LocalMachine;
                        }
                        // A read-only open checks whether the key exists; only when it is missing
                        // is CreateSubKey called to make it.
                        key = hive.OpenSubKey(basePath + subKeyName, false);
                        if (key == null) {
                            hive = Microsoft.Win32.Registry.CurrentUser;
                            if (ActivationLicenseProvider.UseLocalMachine()) {
                                hive = Microsoft.Win32.Registry.LocalMachine;
                            }
                            key = hive.CreateSubKey(basePath + subKeyName);
                        }
                        hive = Microsoft.Win32.Registry.CurrentUser;
                        if (ActivationLicenseProvider.UseLocalMachine()) {
                            hive = Microsoft.Win32.Registry.LocalMachine;
                        }
                        // The key is opened a second time with write access, because the first
                        // open was read-only; SetValue is skipped if this open returns null.
                        key = hive.OpenSubKey(basePath + subKeyName, true);
                        if (key != null) {
                            // This serialized string, built from keyBytes and ivBytes, is the same
                            // value that the two file saves below write.
                            key.SetValue(Support.StringTable.LookupString(10934), state.SaveToString(keyBytes, ivBytes));
                            key.Close();
                        }
                    }
                    catch {}
                    try {
                        // The config file is written only when the assembly location is non-empty
                        // and points to an existing file, and it goes into that file's directory.
                        if ((Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString().Length > 0) && (System.IO.File.Exists(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()))) {
                            ActivationLicenseProvider.WriteConfigFile(System.IO.Path.GetDirectoryName(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()), ActivationLicenseProvider.ConfigText, state.SaveToString(keyBytes, ivBytes));
                        }
                    }
                    catch {}
                    try {
                        // FileMode.Create truncates any earlier file; the path is plain string
                        // concatenation, so any separators between the parts must come from the
                        // constants themselves.
                        stream = new System.IO.FileStream(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + ActivationLicenseProvider.LicenseConstants.DataFolderName + ActivationLicenseProvider.ConfigText, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                        // The text is stored as UTF-16 via Encoding.Unicode, so readers must
                        // decode it with the same encoding.
                        data = System.Text.Encoding.Unicode.GetBytes(state.SaveToString(keyBytes, ivBytes));
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                    catch {}
                    // Expiry begins when the count reaches the limit. For example, with
                    // LockWindowDays 30 it begins on the tick that raises IntValue1 to 30, and it
                    // repeats on any later tick.
                    if (state.IntValue1 >= record.LockWindowDays) {
                        ActivationHost.GetInstance().SetMode(ActivationMode.Expired);
                        if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Restart) 
                            ActivationHost.GetInstance().RestartApplication(ActivationHost.GetInstance().GetMainWindow());
                        if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Exit) 
                            ActivationHost.GetInstance().ExitApplication(ActivationHost.GetInstance().GetMainWindow());
                        // The renewal timer is disposed so it schedules no further ticks after
                        // expiry.
                        RenewalTimer.Dispose();
                        if (record.EnableWatermark) {
                            // Days left can go negative once usage passes the limit; for example,
                            // 32 used against 30 allowed gives -2, which is clamped to 0 before
                            // display.
                            daysLeft = record.LockWindowDays - state.IntValue1;
                            if (daysLeft < 0) 
                                daysLeft = 0;
                            message = record.LicenseType;
                            // The message template comes from record.LicenseType; each of the
                            // three tokens is replaced with the days used, the limit and the days
                            // left.
                            message = message.Replace(ActivationLicenseProvider.LicenseConstants.DaysUsedToken, state.IntValue1.ToString());
                            message = message.Replace(ActivationLicenseProvider.LicenseConstants.DaysLimitToken, record.LockWindowDays.ToString());
                            message = message.Replace(ActivationLicenseProvider.LicenseConstants.DaysLeftToken, daysLeft.ToString());
                            if (record.ShowWindowOnExpiry) {
                                // The reminder timer first fires after 90,000 ms and then every
                                // 30,000 ms; it is kept in a static field so later code can reach
                                // it.
                                ActivationLicenseProvider.ReminderTicker.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ActivationLicenseProvider.ReminderTicker().OnReminderTick), null, 90000, 30000);
                                try {
                                    // The main window is disabled with EnableWindow(false);
                                    // failures, such as a process with no main window, are
                                    // ignored.
                                    ActivationLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch {}
                            }
                            ActivationLicenseProvider.ShowMessage(message);
                        }
                        // When ShowWindowOnExpiry is set, the current process is ended with exit
                        // code 1 after the message step, even if the watermark branch was skipped.
                        if (record.ShowWindowOnExpiry) {
                            try {
                                ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
                            }
                            catch {}
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Value type that pairs an object with a native pointer; the accessors, the explicit cast
        /// and ToPointer return the stored fields unchanged.
        /// </summary>
        [ComVisible(true)]
        internal struct HandleHolder {
            internal object TargetObject;
            internal IntPtr TargetPointer;
            public HandleHolder(object target, IntPtr pointer) {
                TargetObject = target;
                TargetPointer = pointer;
            }
            public object GetTargetObject() {
                return TargetObject;
            }
            public IntPtr GetTargetPointer() {
                return TargetPointer;
            }
            public static explicit operator IntPtr(ActivationLicenseProvider.HandleHolder holder) {
                return holder.TargetPointer;
            }
            public static IntPtr ToPointer(ActivationLicenseProvider.HandleHolder holder) {
                return holder.TargetPointer;
            }
        }
        /// <summary>
        /// The LicenseProvider attribute ties this class to ActivationLicenseProvider, so
        /// validating its type makes LicenseManager consult that provider.
        /// </summary>
        [LicenseProvider(typeof(ActivationLicenseProvider))]
        private class LicenseValidator {
            private void ValidateLicense() {
                // LicenseManager.Validate throws LicenseException when the provider grants no
                // license for this type.
                System.ComponentModel.LicenseManager.Validate(typeof(LicenseValidator));
            }
            public LicenseValidator() {
            }
        }
        /// <summary>
        /// License whose key is the text passed at construction; it holds no resources, so Dispose
        /// does nothing.
        /// </summary>
        private class ActivationLicense: License {
            private object licenseOwner;
            private string licenseKeyText;
            public ActivationLicense(object owner, string keyText) {
                licenseOwner = owner;
                licenseKeyText = keyText;
            }
            public override string LicenseKey {
                get {
                    return licenseKeyText;
                }
            }
            public override void Dispose() {
            }
        }
        internal partial class PkcsRsaProvider: RSA {
            /// <summary>
            /// RSA over BigNumber. The block-type constants name the second byte of a padded block:
            /// 1 for signatures, filled with 0xff, and 2 for encryption, filled with random bytes.
            /// </summary>
            private const int signBlockType    = 1;
            private const int encryptBlockType = 2;
            /// <summary>
            /// An 18-byte prefix that PadAndSign copies in front of a 16-byte hash, giving the 34
            /// bytes of digest data that UnpadAndVerify looks for.
            /// </summary>
            private static byte[] md5DigestInfo = new byte[] {0x30, 0x20, 0x30, 0x0c, 0x06, 0x08, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10}
			;
            /// <summary>
            /// A 15-byte prefix placed in front of a 20-byte hash, giving the 35 bytes of digest
            /// data for the Sha1 case.
            /// </summary>
            private static byte[] sha1DigestInfo = new byte[] {0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a, 0x05, 0x00, 0x04, 0x14}
			;
            /// <summary>
            /// Modulus length in bytes; every raw input and padded block must be exactly this long.
            /// </summary>
            private int keySizeBytes;
            /// <summary>
            /// Key parts are null until FromXmlString or ImportParameters sets them.
            /// </summary>
            private ActivationLicenseProvider.BigNumber modulus;
            private ActivationLicenseProvider.BigNumber publicExponent;
            private ActivationLicenseProvider.BigNumber primeP;
            private ActivationLicenseProvider.BigNumber primeQ;
            private ActivationLicenseProvider.BigNumber primeExponentP;
            private ActivationLicenseProvider.BigNumber primeExponentQ;
            private ActivationLicenseProvider.BigNumber crtCoefficient;
            private ActivationLicenseProvider.BigNumber privateExponent;
            public PkcsRsaProvider() {
                // The default of 256 bytes gives a KeySize of 2048 bits.
                keySizeBytes = 256;
            }
            public PkcsRsaProvider(int keySizeBits) {
                // Integer division drops any bits below a whole byte; for example, 1024 gives 128
                // bytes and 1020 gives 127.
                keySizeBytes = keySizeBits / 8;
            }
            /// <summary>
            /// Loads key parts from XML. Element names are matched case-insensitively against
            /// looked-up strings, and each value is read as base64 big-endian bytes.
            /// </summary>
            public override void FromXmlString(string xml) {
                StringReader stringReader = new StringReader(xml);
                XmlTextReader reader = new XmlTextReader(stringReader);
                // With no resolver set, the reader does not fetch external entities or DTDs.
                reader.XmlResolver = null;
                String elementName;
                privateExponent = null;
                // All parts are cleared first, so any element absent from the XML leaves its part
                // null rather than keeping an older value.
                modulus = publicExponent = primeP = primeQ = primeExponentP = primeExponentQ = crtCoefficient = null;
                while (true) {
                    switch (reader.MoveToContent()) {
                        case XmlNodeType.None:
                            return;
                        case XmlNodeType.Element:
                            elementName = reader.Name;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10940), ref modulus))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10958), ref publicExponent))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10978), ref primeP))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10984), ref primeQ))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10990), ref primeExponentP))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(10998), ref primeExponentQ))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(11006), ref crtCoefficient))
                                continue;
                            if (ReadBigNumberElement(reader, elementName, Support.StringTable.LookupString(11026), ref privateExponent))
                                continue;
                            // An element with an unmatched name, including the enclosing root, is
                            // passed over with ReadString, which moves the reader on into or past
                            // its content.
                            reader.ReadString();
                        continue;
                            // End tags are consumed so the loop can move on to the next sibling.
                            case XmlNodeType.EndElement:
                            reader.ReadEndElement();
                        continue;
                            // Any other node type that MoveToContent stops on, such as stray text,
                            // makes the whole load fail.
                            default:
                            throw new ArgumentException();
                    }
                }
            }
            /// <summary>
            /// Modulus and Exponent are always converted; each private part stays null when the
            /// matching RSAParameters field is null, giving a public-only key.
            /// </summary>
            public override void ImportParameters(RSAParameters parameters) {
                modulus = new ActivationLicenseProvider.BigNumber(parameters.Modulus);
                publicExponent = new ActivationLicenseProvider.BigNumber(parameters.Exponent);
                primeP = !object.ReferenceEquals(parameters.P, null) ? new ActivationLicenseProvider.BigNumber(parameters.P) : null;
                primeQ = !object.ReferenceEquals(parameters.Q, null) ? new ActivationLicenseProvider.BigNumber(parameters.Q) : null;
                primeExponentP = !object.ReferenceEquals(parameters.DP, null) ? new ActivationLicenseProvider.BigNumber(parameters.DP) : null;
                primeExponentQ = !object.ReferenceEquals(parameters.DQ, null) ? new ActivationLicenseProvider.BigNumber(parameters.DQ) : null;
                crtCoefficient = !object.ReferenceEquals(parameters.InverseQ, null) ? new ActivationLicenseProvider.BigNumber(parameters.InverseQ) : null;
                privateExponent = !object.ReferenceEquals(parameters.D, null) ? new ActivationLicenseProvider.BigNumber(parameters.D) : null;
            }
            /// <summary>
            /// Asking for private parameters calls GetBytes on all six private parts, so they must
            /// all have been loaded first.
            /// </summary>
            public override RSAParameters ExportParameters(bool includePrivateParameters) {
                RSAParameters parameters;
                parameters = new RSAParameters();
                parameters.Modulus = modulus.GetBytes();
                parameters.Exponent = publicExponent.GetBytes();
                if (includePrivateParameters) {
                    parameters.P = primeP.GetBytes();
                    parameters.Q = primeQ.GetBytes();
                    parameters.DP = primeExponentP.GetBytes();
                    parameters.DQ = primeExponentQ.GetBytes();
                    parameters.InverseQ = crtCoefficient.GetBytes();
                    parameters.D = privateExponent.GetBytes();
                }
                return parameters;
            }
            /// <summary>
            /// Textbook RSA with the public exponent and no padding; the input must be exactly
            /// keySizeBytes long and must be numerically smaller than the modulus.
            /// </summary>
            public byte[] EncryptRaw(byte[] data) {
                if (data.Length != keySizeBytes)
                    throw new ArgumentException(Support.StringTable.LookupString(11032));
                if (object.ReferenceEquals(modulus, null))
                    throw new ArgumentException(Support.StringTable.LookupString(11104));
                ActivationLicenseProvider.BigNumber value = new ActivationLicenseProvider.BigNumber(data);
                if (value >= modulus)
                    throw new ArgumentException(Support.StringTable.LookupString(11130));
                value = value.ModPow(publicExponent, modulus);
                byte[] result = value.GetBytes();
                // The result can have fewer bytes than the modulus when its leading bytes are
                // zero, so it is left-padded back to keySizeBytes.
                return PadToLength(result, keySizeBytes);
            }
            /// <summary>
            /// The same operation using the private exponent. Only the private exponent is checked
            /// for null, while the modulus is used as loaded.
            /// </summary>
            public byte[] DecryptRaw(byte[] data) {
                if (data.Length != keySizeBytes)
                    throw new ArgumentException(Support.StringTable.LookupString(11176));
                if (object.ReferenceEquals(privateExponent, null))
                    throw new ArgumentException(Support.StringTable.LookupString(11248));
                ActivationLicenseProvider.BigNumber value = new ActivationLicenseProvider.BigNumber(data);
                if (value >= modulus)
                    throw new ArgumentException(Support.StringTable.LookupString(11290));
                value = value.ModPow(privateExponent, modulus);
                byte[] result = value.GetBytes();
                return PadToLength(result, keySizeBytes);
            }
            /// <summary>
            /// Checks that p·q equals the modulus and that e shares no factor with (p−1)(q−1). For
            /// example, p=5 and q=11 give n=55 and φ=40; e=3 passes, while e=5 fails because
            /// gcd(5,40)=5.
            /// </summary>
            public bool IsValidKeyPair() {
                ActivationLicenseProvider.BigNumber product = primeP * primeQ;
                if (product != modulus)
                    return false;
                ActivationLicenseProvider.BigNumber pMinusOne = primeP - (ActivationLicenseProvider.BigNumber)1;
                ActivationLicenseProvider.BigNumber qMinusOne = primeQ - (ActivationLicenseProvider.BigNumber)1;
                ActivationLicenseProvider.BigNumber phi = pMinusOne * qMinusOne;
                ActivationLicenseProvider.BigNumber divisor = publicExponent.Gcd(phi);
                if (divisor != 1u)
                    return false;
                return true;
            }
            /// <summary>
            /// Builds the block 00 02, then random pad, then 00, then data, and encrypts it. For a
            /// 256-byte key and 100 data bytes the pad is 153 bytes; at least 8 pad bytes are
            /// required, so the data can be at most 245 bytes.
            /// </summary>
            public byte[] PadAndEncrypt(byte[] data, bool useOaep) {
                if (useOaep)
                    throw new ArgumentException(Support.StringTable.LookupString(11336));
                int dataLength = data.Length;
                int padLength = keySizeBytes - 3 - dataLength;
                if (padLength < 8)
                    throw new ArgumentException(Support.StringTable.LookupString(11406));
                byte[] block = new byte[keySizeBytes];
                block[0] = (byte)0x00;
                block[1] = (byte)0x02;
                byte[] padding = new byte[padLength];
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                rng.GetBytes(padding);
                // A random zero byte at position i becomes the low byte of i. Position 0, and any
                // position whose low byte is zero, is forced to 1, so for pads under 256 bytes the
                // pad contains no zero byte that could be read as the separator.
                for (int i = 0; i < padLength; i++) {
                    if (padding[i] == (byte)0x00)
                        padding[i] = (byte)i;
                    if ((byte)i == (byte)0x00)
                        padding[i] = (byte)0x01;
                }
                Array.Copy(padding, 0, block, 2, padLength);
                block[padLength + 2] = (byte)0x00;
                Array.Copy(data, 0, block, padLength + 3, dataLength);
                return EncryptRaw(block);
            }
            /// <summary>
            /// Decrypts with the private key, requires the leading 00 02, then returns everything
            /// after the first zero byte at or after index 2. For example, 00 02 A B 00 X Y yields
            /// X Y.
            /// </summary>
            public byte[] UnpadAndDecrypt(byte[] data, bool useOaep) {
                if (useOaep)
                    throw new ArgumentException(Support.StringTable.LookupString(11438));
                byte[] block = DecryptRaw(data);
                if (block[0] != (byte)0x00 || block[1] != (byte)0x02)
                    throw new ArgumentException(Support.StringTable.LookupString(11508));
                int blockLength = block.Length;
                // The scan stops before the last byte, so a block whose only zero separator is its
                // final byte throws instead of returning an empty result.
                for (int i = 2; i < blockLength - 1; i++) if (block[i] == (byte)0x00) {
                    i++;
                    int resultLength = blockLength - i;
                    byte[] result = new byte[resultLength];
                    Array.Copy(block, i, result, 0, resultLength);
                    return result;
                }
                throw new ArgumentException(Support.StringTable.LookupString(11558));
            }
            /// <summary>
            /// Compares the identifier case-insensitively with the identifiers CryptoConfig maps
            /// from two looked-up names, giving Md5 or Sha1; any other identifier throws.
            /// </summary>
            public ActivationLicenseProvider.PkcsRsaProvider.DigestType MapHashAlgorithm(string oid) {
                if (string.Compare(oid, CryptoConfig.MapNameToOID(Support.StringTable.LookupString(11592)), true) == 0)
                    return DigestType.Md5;
                else if (string.Compare(oid, CryptoConfig.MapNameToOID(Support.StringTable.LookupString(11602)), true) == 0)
                    return DigestType.Sha1;
                else
                    throw new ArgumentException(Support.StringTable.LookupString(11614));
            }
            public byte[] SignHashValue(byte[] hash, string oid) {
                ActivationLicenseProvider.PkcsRsaProvider.DigestType digest = MapHashAlgorithm(oid);
                return PadAndSign(hash, digest);
            }
            /// <summary>
            /// Builds the block 00 01, then 0xff bytes, then 00, then digest data, and signs it
            /// with the private key. For a 256-byte key with Md5 the pad is 256−3−34 = 219 bytes;
            /// with None the raw hash of any length follows the separator.
            /// </summary>
            public byte[] PadAndSign(byte[] hash, ActivationLicenseProvider.PkcsRsaProvider.DigestType digest) {
                int hashLength = hash.Length;
                int padLength = 0;
                switch (digest) {
                    case DigestType.None:
                    padLength = keySizeBytes - 3 - hashLength;
                    break;
                    case DigestType.Md2:
                    case DigestType.Md4:
                    case DigestType.Md5:
                    if (hashLength != 16)
                        throw new ArgumentException(Support.StringTable.LookupString(11670));
                    padLength = keySizeBytes - 3 - 34;
                    break;
                    case DigestType.Sha1:
                    if (hashLength != 20)
                        throw new ArgumentException(Support.StringTable.LookupString(11738));
                    padLength = keySizeBytes - 3 - 35;
                    break;
                }
                if (padLength < 8)
                    throw new ArgumentException(Support.StringTable.LookupString(11808));
                byte[] block = new byte[keySizeBytes];
                block[0] = (byte)0x00;
                block[1] = (byte)0x01;
                for (int i = 0; i < padLength; i++) block[i + 2] = (byte)0xff;
                block[padLength + 2] = (byte)0x00;
                switch (digest) {
                    case DigestType.None:
                    Array.Copy(hash, 0, block, padLength + 3, hashLength);
                    break;
                    case DigestType.Md2:
                    case DigestType.Md4:
                    case DigestType.Md5:
                    Array.Copy(md5DigestInfo, 0, block, padLength + 3, 18);
                    // Byte 13 of the prefix is overwritten with the numeric digest value, so the
                    // Md2, Md4 and Md5 cases share one table but produce different blocks.
                    block[padLength + 3 + 13] = (byte)(int)digest;
                    Array.Copy(hash, 0, block, padLength + 3 + 18, hashLength);
                    break;
                    case DigestType.Sha1:
                    Array.Copy(sha1DigestInfo, 0, block, padLength + 3, 15);
                    Array.Copy(hash, 0, block, padLength + 3 + 15, hashLength);
                    break;
                }
                // Signing is the private-key operation, so it goes through DecryptRaw.
                return DecryptRaw(block);
            }
            public bool VerifyHashValue(byte[] hash, string oid, byte[] signature) {
                ActivationLicenseProvider.PkcsRsaProvider.DigestType digest = MapHashAlgorithm(oid);
                return UnpadAndVerify(hash, signature, digest);
            }
            /// <summary>
            /// Recovers the padded block with the public key and checks its layout. Any mismatch
            /// returns false instead of throwing, except errors raised inside EncryptRaw, such as a
            /// signature not below the modulus.
            /// </summary>
            public bool UnpadAndVerify(byte[] hash, byte[] signature, ActivationLicenseProvider.PkcsRsaProvider.DigestType digest) {
                int signatureLength = signature.Length;
                if (signatureLength != keySizeBytes)
                    return false;
                byte[] block = EncryptRaw(signature);
                if (block[0] != (byte)0x00 || block[1] != (byte)0x01)
                    return false;
                int blockLength = block.Length;
                // After 00 01, bytes must be 0xff up to the first zero. What follows that zero
                // decides the case by its length: 34 bytes for the shared Md5 table, 35 bytes for
                // Sha1, or exactly hash.Length for None.
                for (int i = 2; i < blockLength - 1; i++) {
                    byte current = block[i];
                    if (current == (byte)0x00) {
                        i++;
                        int remaining = blockLength - i;
                        if (remaining == 34) {
                            // The byte at offset 13 must equal the digest value, then it is
                            // cleared before comparing the prefix. This mirrors PadAndSign, which
                            // wrote the digest value there.
                            if (block[i + 13] != (byte)(int)digest)
                                return false;
                            block[i + 13] = (byte)0x00;
                            if (!MatchBytes(block, i, md5DigestInfo, 0, 18))
                                return false;
                            // Only 16 hash bytes are compared, so the 34-byte branch treats the
                            // hash as 16 bytes long.
                            return MatchBytes(block, i + 18, hash, 0, 16);
                        }
                        if (remaining == 35 && digest == DigestType.Sha1) {
                            if (!MatchBytes(block, i, sha1DigestInfo, 0, 15))
                                return false;
                            return MatchBytes(block, i + 15, hash, 0, 20);
                        }
                        if (remaining == hash.Length && digest == DigestType.None)
                            return MatchBytes(block, i, hash, 0, remaining);
                        return false;
                    }
                    // Any byte other than 0xff before the separator ends the scan, and false is
                    // returned.
                    if (current != (byte)0xff) {
                        break;
                    }
                }
                return false;
            }
            /// <summary>
            /// The digest type is resolved before hashing, so an unsupported algorithm throws
            /// without computing a hash.
            /// </summary>
            public byte[] SignDataWithHash(byte[] data, HashAlgorithm hashAlgorithm) {
                ActivationLicenseProvider.PkcsRsaProvider.DigestType digest = GetDigestType(hashAlgorithm);
                byte[] hash = hashAlgorithm.ComputeHash(data);
                return PadAndSign(hash, digest);
            }
            public bool VerifyDataWithHash(byte[] data, HashAlgorithm hashAlgorithm, byte[] signature) {
                ActivationLicenseProvider.PkcsRsaProvider.DigestType digest = GetDigestType(hashAlgorithm);
                byte[] hash = hashAlgorithm.ComputeHash(data);
                return UnpadAndVerify(hash, signature, digest);
            }
            /// <summary>
            /// The RSA base-class value operations map straight to the raw operations, with no
            /// padding added or removed.
            /// </summary>
            public override byte[] EncryptValue(byte[] rgb) {
                return EncryptRaw(rgb);
            }
            public override byte[] DecryptValue(byte[] rgb) {
                return DecryptRaw(rgb);
            }
            public override string KeyExchangeAlgorithm {
                get {
                    return Support.StringTable.LookupString(11840);
                }
            }
            public override string SignatureAlgorithm {
                get {
                    return Support.StringTable.LookupString(11874);
                }
            }
            public override int KeySize {
                get {
                    // The key size is reported in bits as bytes × 8. The setter throws, so the
                    // size can be set only through a constructor.
                    return keySizeBytes << 3;
                }
                set {
                    throw new ArgumentException();
                }
            }
            protected override void Dispose(bool disposing) {
                // Dispose only drops references to the key parts; later use of the provider then
                // fails on those null parts.
                privateExponent = null;
                modulus = publicExponent = primeP = primeQ = primeExponentP = primeExponentQ = crtCoefficient = null;
            }
            /// <summary>
            /// Compares count bytes at the two offsets; callers must make sure both ranges lie
            /// within their arrays.
            /// </summary>
            private bool MatchBytes(byte[] first, int firstOffset, byte[] second, int secondOffset, int count) {
                for (int i = 0; i < count; i++) if (first[i + firstOffset] != second[i + secondOffset])
                    return false;
                return true;
            }
            /// <summary>
            /// Left-pads with zeros to the given length, so the numeric value stays the same. For
            /// example, {0x05} padded to 4 becomes 00 00 00 05; inputs already that long or longer
            /// are returned as they are.
            /// </summary>
            private byte[] PadToLength(byte[] data, int length) {
                int dataLength = data.Length;
                if (dataLength >= length)
                    return data;
                byte[] result = new byte[length];
                int zeroCount = length - dataLength;
                for (int i = 0; i < zeroCount; i++) result[i] = (byte)0x00;
                Array.Copy(data, 0, result, zeroCount, dataLength);
                return result;
            }
            private string ToBase64(ActivationLicenseProvider.BigNumber value) {
                byte[] bytes = value.GetBytes();
                return Convert.ToBase64String(bytes);
            }
            /// <summary>
            /// Returns false when the name does not match. On a match it consumes the element's
            /// text and stores the decoded value; non-base64 text makes Convert.FromBase64String
            /// throw FormatException.
            /// </summary>
            private bool ReadBigNumberElement(XmlReader reader, string elementName, string expectedName, ref ActivationLicenseProvider.BigNumber target) {
                if (string.Compare(elementName, expectedName, true) != 0)
                    return false;
                string text = reader.ReadString();
                byte[] bytes = Convert.FromBase64String(text);
                ActivationLicenseProvider.BigNumber value = new ActivationLicenseProvider.BigNumber(bytes);
                target = value;
                return true;
            }
            /// <summary>
            /// Matches the exact runtime type, so only MD5CryptoServiceProvider and
            /// SHA1CryptoServiceProvider are accepted; other MD5 or SHA1 implementations throw.
            /// </summary>
            private ActivationLicenseProvider.PkcsRsaProvider.DigestType GetDigestType(HashAlgorithm hashAlgorithm) {
                Type algorithmType = hashAlgorithm.GetType();
                if (object.ReferenceEquals(algorithmType, typeof(System.Security.Cryptography.MD5CryptoServiceProvider)))
                    return DigestType.Md5;
                if (object.ReferenceEquals(algorithmType, typeof(System.Security.Cryptography.SHA1CryptoServiceProvider)))
                    return DigestType.Sha1;
                throw new ArgumentException(Support.StringTable.LookupString(11962));
            }
        }
        private partial class BigNumber {
            /// <summary>
            /// Magnitude stored as 32-bit words with the least significant word first; wordCount is
            /// the number of words in use and can be smaller than words.Length.
            /// </summary>
            private uint wordCount;
            private uint[] words;
            /// <summary>
            /// Allocates length zeroed words and counts all of them as in use; the sign argument is
            /// not read.
            /// </summary>
            public BigNumber(ActivationLicenseProvider.BigNumber.CompareResult sign, uint length) {
                wordCount = 1;
                words = new uint[length];
                wordCount = length;
            }
            public BigNumber(ActivationLicenseProvider.BigNumber other) {
                wordCount = 1;
                // The word array is cloned, so changing the copy does not affect other.
                words = (uint[])other.words.Clone();
                wordCount = other.wordCount;
            }
            /// <summary>
            /// Copies other into an array with room for length words; length must be at least
            /// other.wordCount, or the copy loop runs past the end of the array.
            /// </summary>
            public BigNumber(ActivationLicenseProvider.BigNumber other, uint length) {
                wordCount = 1;
                words = new uint[length];
                for (uint i = 0; i < other.wordCount; i++) words[i] = other.words[i];
                wordCount = other.wordCount;
            }
            /// <summary>
            /// Reads big-endian bytes, taking four at a time from the end. For example, 01 02 03 04
            /// 05 gives 2 words: words[0]=0x02030405 from the last four bytes, and the 1 leftover
            /// byte gives words[1]=0x01.
            /// </summary>
            public BigNumber(byte[] bytes) {
                wordCount = 1;
                wordCount = (uint)(bytes.Length >> 2);
                int leftover = bytes.Length & 0x0003;
                if (leftover != 0)
                    wordCount++;
                words = new uint[wordCount];
                for (int byteIndex = bytes.Length - 1, wordIndex = 0; byteIndex >= 3; byteIndex -= 4, wordIndex++) {
                    words[wordIndex] = (uint)bytes[byteIndex - 3] << 24 |
                              (uint)bytes[byteIndex - 2] << 16 |
                              (uint)bytes[byteIndex - 1] << 8 |
                              (uint)bytes[byteIndex];
                }
                switch (leftover) {
                    case 1:
                    words[wordCount - 1] = (uint)bytes[0];
                    break;
                    case 2:
                    words[wordCount - 1] = (uint)bytes[0] << 8 |
                                 (uint)bytes[1];
                    break;
                    case 3:
                    words[wordCount - 1] = (uint)bytes[0] << 16 |
                                 (uint)bytes[1] << 8 |
                                 (uint)bytes[2];
                    break;
                    default:
                    break;
                }
                Normalize();
            }
            public BigNumber(uint value) {
                wordCount = 1;
                words = new uint[] {value}
				;
            }
            /// <summary>
            /// The low 32 bits go first; for example, 0x100000002 gives words {2, 1}, and wordCount
            /// starts at 2 before Normalize is called.
            /// </summary>
            public BigNumber(ulong value) {
                wordCount = 1;
                words = new uint[] {(uint)value, (uint)(value >> 32)}
				;
                wordCount = 2;
                Normalize();
            }
            public static implicit operator ActivationLicenseProvider.BigNumber(uint value) {
                return new ActivationLicenseProvider.BigNumber(value);
            }
            /// <summary>
            /// Negative ints throw because BigNumber holds only non-negative magnitudes.
            /// </summary>
            public static implicit operator ActivationLicenseProvider.BigNumber(int value) {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Support.StringTable.LookupString(12008));
                return new ActivationLicenseProvider.BigNumber((uint)value);
            }
            public static implicit operator ActivationLicenseProvider.BigNumber(ulong value) {
                return new ActivationLicenseProvider.BigNumber(value);
            }
            /// <summary>
            /// When either operand is zero, a copy of the other is returned, so the result never
            /// shares its word array with an operand.
            /// </summary>
            public static ActivationLicenseProvider.BigNumber operator +(ActivationLicenseProvider.BigNumber left, ActivationLicenseProvider.BigNumber right) {
                if (left == 0u)
                    return new ActivationLicenseProvider.BigNumber(right);
                if (right == 0u)
                    return new ActivationLicenseProvider.BigNumber(left);
                return BigNumberOperations.Add(left, right);
            }
            /// <summary>
            /// The result is never negative: zero minus a nonzero value throws, and so does a
            /// smaller value minus a larger one; equal operands give 0.
            /// </summary>
            public static ActivationLicenseProvider.BigNumber operator -(ActivationLicenseProvider.BigNumber left, ActivationLicenseProvider.BigNumber right) {
                if (right == 0u)
                    return new ActivationLicenseProvider.BigNumber(left);
                if (left == 0u)
                    throw new ArithmeticException();
                switch (BigNumberOperations.Compare(left, right)) {
                    case ActivationLicenseProvider.BigNumber.CompareResult.Equal:
                    return (ActivationLicenseProvider.BigNumber)0;
                    case ActivationLicenseProvider.BigNumber.CompareResult.Greater:
                    return ActivationLicenseProvider.BigNumber.BigNumberOperations.Subtract(left, right);
                    case ActivationLicenseProvider.BigNumber.CompareResult.Less:
                    throw new ArithmeticException();
                    default:
                    throw new Exception();
                }
            }
            /// <summary>
            /// A negative divisor returns the negated remainder of its absolute value; for example,
            /// 7 % -3 gives −(7 mod 3) = −1.
            /// </summary>
            public static int operator %(ActivationLicenseProvider.BigNumber dividend, int divisor) {
                if (divisor > 0)
                    return (int)ActivationLicenseProvider.BigNumber.BigNumberOperations.ModSmall(dividend, (uint)divisor);
                else
                    return -(int)ActivationLicenseProvider.BigNumber.BigNumberOperations.ModSmall(dividend, (uint)(-divisor));
            }
            public static uint operator %(ActivationLicenseProvider.BigNumber dividend, uint divisor) {
                return ActivationLicenseProvider.BigNumber.BigNumberOperations.ModSmall(dividend, divisor);
            }
            public static ActivationLicenseProvider.BigNumber operator %(ActivationLicenseProvider.BigNumber dividend, ActivationLicenseProvider.BigNumber divisor) {
                // DivideAndRemainder returns a pair with the quotient at index 0 and the remainder
                // at index 1.
                return ActivationLicenseProvider.BigNumber.BigNumberOperations.DivideAndRemainder(dividend, divisor)[1];
            }
            /// <summary>
            /// Zero and negative divisors both throw ArithmeticException; only positive ints reach
            /// DivideSmall.
            /// </summary>
            public static ActivationLicenseProvider.BigNumber operator /(ActivationLicenseProvider.BigNumber dividend, int divisor) {
                if (divisor > 0)
                    return ActivationLicenseProvider.BigNumber.BigNumberOperations.DivideSmall(dividend, (uint)divisor);
                else
                    throw new ArithmeticException();
            }
            public static ActivationLicenseProvider.BigNumber operator /(ActivationLicenseProvider.BigNumber dividend, ActivationLicenseProvider.BigNumber divisor) {
                return ActivationLicenseProvider.BigNumber.BigNumberOperations.DivideAndRemainder(dividend, divisor)[0];
            }
        }
    }
}
