/*
 * Collects helpers for a license provider. A run of non-inlined wrappers takes arguments as
 * object, casts them to framework or c.ah types and forwards the call. StringConstants is a table
 * of strings filled once by its static constructor, and its Key fields name the fields that
 * LicenseState writes and reads. LicenseState turns four ints, a ulong, two dates and a text value
 * into an encrypted Base64 string and parses that text back. LicenseRecord holds configuration
 * defaults and checks a signed byte block.
 */
namespace LargeIntegerMath
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Each wrapper here is marked NoInlining, so the JIT keeps it as its own call frame
        /// instead of folding it into the caller. A wrong argument type fails at the cast with
        /// InvalidCastException before the forwarded call runs. This one returns the assembly's
        /// manifest resource names as a string array typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceNames(object assembly) => ((Assembly)assembly).GetManifestResourceNames();

        /// <summary>
        /// The parameterless ToUpper uses the current culture's casing rules, so results can differ
        /// between machines with different culture settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToUpperText(object text) => ((string)text).ToUpper();

        /// <summary>
        /// Returns how many bytes Stream.Read actually copied. That can be fewer than count, and it
        /// is zero once the end of the stream is reached, so callers that need a full buffer must
        /// loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadStream(object stream, object buffer, int offset, int count) => ((Stream)stream).Read((byte[])buffer, offset, count);

        /// <summary>
        /// Counts the ArrayList's elements, not its capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetListCount(object list) => ((ArrayList)list).Count;

        /// <summary>
        /// Returns whatever iu returns, boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeHelper()
        {
            return iu();
        }

        /// <summary>
        /// Returns the domain's base directory as a string typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseDirectory(object domain) => ((AppDomain)domain).BaseDirectory;

        /// <summary>
        /// Directory.Exists reports false, rather than throwing, for a null, empty or malformed
        /// path and for a path the caller may not read. A non-string argument still throws at the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path)
        {
            return System.IO.Directory.Exists((string)path);
        }

        /// <summary>
        /// ArrayList.IndexOf matches with Equals and returns -1 when the item is absent, so callers
        /// should test for a negative result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfItem(object list, object item) => ((ArrayList)list).IndexOf(item);

        /// <summary>
        /// Returns the AppDomainSetup that GetPrivateBinPath below expects as its argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSetupInformation(object domain) => ((AppDomain)domain).SetupInformation;

        /// <summary>
        /// PrivateBinPath is null when the domain was created without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrivateBinPath(object setup) => ((AppDomainSetup)setup).PrivateBinPath;

        /// <summary>
        /// AppDomain.GetData returns null for a name that was never set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDomainData(object domain, object name) => ((AppDomain)domain).GetData((string)name);

        /// <summary>
        /// Directory.GetFiles returns full paths matching the pattern in that one directory only,
        /// and it throws DirectoryNotFoundException when the directory does not exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFiles(object path, object pattern)
        {
            return System.IO.Directory.GetFiles((string)path, (string)pattern);
        }

        /// <summary>
        /// Returns a new Process object for the running process, typed as object for
        /// GetMainWindowHandle and GetProcessName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcessObject()
        {
            return Process.GetCurrentProcess();
        }

        /// <summary>
        /// MainWindowHandle is IntPtr.Zero when the process has no visible main window, as for a
        /// console or service process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetMainWindowHandle(object process) => ((Process)process).MainWindowHandle;

        /// <summary>
        /// Casts to string and hands the text to ShowMessage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowMessageText(object text)
        {
            ShowMessage((string)text);
        }

        /// <summary>
        /// Returns local time, not UTC, so comparisons against it move with time-zone and
        /// daylight-saving changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// This and the following c.ah wrappers cast target to c.ah and forward to the named
        /// member, returning its result where it has one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RestartAction GetRestartAction(object target) => ((c.ah)target).xu();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ActivationMode GetActivationMode(object target) => ((c.ah)target).xo();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag1(object target, bool value) => ((c.ah)target).zf(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag2(object target, bool value) => ((c.ah)target).yp(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber1(object target, int value) => ((c.ah)target).yl(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber2(object target, int value) => ((c.ah)target).yn(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag3(object target, bool value) => ((c.ah)target).yd(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDate(object target, DateTime value) => ((c.ah)target).yb(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag4(object target, bool value) => ((c.ah)target).yf(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber3(object target, int value) => ((c.ah)target).yh(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber4(object target, int value) => ((c.ah)target).yj(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag5(object target, bool value) => ((c.ah)target).yv(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber5(object target, int value) => ((c.ah)target).yx(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber6(object target, int value) => ((c.ah)target).yz(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag6(object target, bool value) => ((c.ah)target).zd(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber7(object target, int value) => ((c.ah)target).zb(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag7(object target, bool value) => ((c.ah)target).yr(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber8(object target, int value) => ((c.ah)target).yt(value);

        /// <summary>
        /// Returns the result of zm on the c.ah target, boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetValue(object target) => ((c.ah)target).zm();

        /// <summary>
        /// Removes every key and value from the SortedList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearList(object list) => ((SortedList)list).Clear();

        /// <summary>
        /// SortedList.Add throws ArgumentException when the key is already present and
        /// ArgumentNullException for a null key, so duplicate keys must be removed first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToList(object list, object key, object value) => ((SortedList)list).Add(key, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag8(object target, bool value) => ((c.ah)target).xx(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetText1(object target, object value) => ((c.ah)target).xz((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetText2(object target, object value) => ((c.ah)target).zl((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag9(object target, bool value) => ((c.ah)target).zj(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag10(object target, bool value) => ((c.ah)target).zt(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag11(object target, bool value) => ((c.ah)target).zv(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag12(object target, bool value) => ((c.ah)target).zr(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag13(object target, bool value) => ((c.ah)target).zp(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag14(object target, bool value) => ((c.ah)target).zx(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag15(object target, bool value) => ((c.ah)target).zz(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumber9(object target, int value) => ((c.ah)target).aad(value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlag16(object target, bool value) => ((c.ah)target).aab(value);

        /// <summary>
        /// Returns the process name, typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object process) => ((Process)process).ProcessName;

        /// <summary>
        /// Returns an empty array, not null, when no running process has that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessesByName(object name)
        {
            return Process.GetProcessesByName((string)name);
        }

        /// <summary>
        /// Math.Abs(int.MinValue) throws OverflowException, because +2147483648 does not fit in an
        /// int; every other input returns its non-negative magnitude.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AbsoluteValue(int value)
        {
            return Math.Abs(value);
        }

        /// <summary>
        /// Returns a negative number when first is earlier, zero when both are equal and a positive
        /// number when first is later. Only the tick counts are compared, and the Kind is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareDates(DateTime first, DateTime second)
        {
            return DateTime.Compare(first, second);
        }

        /// <summary>
        /// True when first is equal to or later than second. Like CompareDates, it compares ticks
        /// only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOnOrAfter(DateTime first, DateTime second)
        {
            return first >= second;
        }

        /// <summary>
        /// Constant result; unlike the wrappers it carries no NoInlining attribute.
        /// </summary>
        internal static bool ReturnTrue() => true;

        internal static bool ReturnFalse() => false;

        /// <summary>
        /// Sets the cipher mode on the SymmetricAlgorithm, which must happen before CreateEncryptor
        /// for the mode to apply to the returned transform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCipherMode(object algorithm, CipherMode mode) => ((SymmetricAlgorithm)algorithm).Mode = mode;

        /// <summary>
        /// The key must be a length the algorithm accepts and the IV must match its block size;
        /// otherwise CreateEncryptor throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateEncryptor(object algorithm, object key, object iv) => ((SymmetricAlgorithm)algorithm).CreateEncryptor((byte[])key, (byte[])iv);

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, so each character of ordinary text becomes two
        /// bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding()
        {
            return Encoding.Unicode;
        }

        /// <summary>
        /// Encodes the string with the given encoding and returns the byte array typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBytes(object encoding, object text) => ((Encoding)encoding).GetBytes((string)text);

        /// <summary>
        /// Writes count bytes from buffer, starting at offset, into the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStream(object stream, object buffer, int offset, int count) => ((Stream)stream).Write((byte[])buffer, offset, count);

        /// <summary>
        /// FlushFinalBlock pads and writes the last cipher block. A second call on the same
        /// CryptoStream throws NotSupportedException, so it must run exactly once before the memory
        /// stream is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FlushFinalBlock(object stream) => ((CryptoStream)stream).FlushFinalBlock();

        /// <summary>
        /// MemoryStream.ToArray copies the written bytes and still works after the stream is
        /// closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToByteArray(object stream) => ((MemoryStream)stream).ToArray();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream) => ((Stream)stream).Close();

        /// <summary>
        /// Returns the standard Base64 text of the byte array, typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBase64(object data)
        {
            return Convert.ToBase64String((byte[])data);
        }

        /// <summary>
        /// Constant result, like ReturnTrue and ReturnFalse above.
        /// </summary>
        internal static bool AlwaysTrue() => true;

        internal static bool AlwaysFalse() => false;

        /// <summary>
        /// Holds text looked up from Support.StringTable. The fields stay null until the static
        /// constructor below runs on the first access to the class.
        /// </summary>
        internal class StringConstants
        {
            internal static string Text1;

            internal static string Text2;

            internal static string Text3;

            internal static string Text4;

            internal static string Text5;

            internal static string Text6;

            internal static string Text7;

            internal static string Text8;

            internal static string Text9;

            internal static string Text10;

            internal static string Text11;

            /// <summary>
            /// LicenseRecord uses this as the starting value of its SupportUrl field.
            /// </summary>
            internal static string DefaultSupportUrl;

            internal static string Text13;

            internal static string Text14;

            internal static string Text15;

            internal static string Text16;

            internal static string Text17;

            internal static string Text18;

            internal static string Text19;

            internal static string Text20;

            internal static string Text21;

            internal static string Text22;

            internal static string Text23;

            internal static string Text24;

            /// <summary>
            /// KeyIntValue1 through KeyTextValue name the fields that LicenseState.SaveToString
            /// writes and LoadFromString matches, so changing one of them makes text saved earlier
            /// stop loading into that field.
            /// </summary>
            internal static string KeyIntValue1;

            internal static string KeyIntValue2;

            internal static string KeyIntValue3;

            internal static string KeyIntValue4;

            internal static string KeyLongValue;

            internal static string KeyFirstDate;

            internal static string KeyLastDate;

            internal static string KeyTextValue;

            internal static string Text33;

            internal static string Text34;

            /// <summary>
            /// The instance constructor also calls EnsureInitialized, so creating an instance runs
            /// the initializer before any instance work.
            /// </summary>
            public StringConstants()
            {
                RuntimeInit.InitHelper.EnsureInitialized();
            }

            static StringConstants()
            {
                // Initialization must come before the lookups, since every field below is read
                // from Support.StringTable.
                RuntimeInit.InitHelper.EnsureInitialized();
                // Each field gets its own table index, and the indexes rise in the order the
                // fields are declared.
                Text1 = Support.StringTable.LookupString(5194);
                Text2 = Support.StringTable.LookupString(5244);
                Text3 = Support.StringTable.LookupString(5260);
                Text4 = Support.StringTable.LookupString(5298);
                Text5 = Support.StringTable.LookupString(5330);
                Text6 = Support.StringTable.LookupString(5368);
                Text7 = Support.StringTable.LookupString(5410);
                Text8 = Support.StringTable.LookupString(5452);
                Text9 = Support.StringTable.LookupString(5490);
                Text10 = Support.StringTable.LookupString(5528);
                Text11 = Support.StringTable.LookupString(5574);
                DefaultSupportUrl = Support.StringTable.LookupString(5608);
                Text13 = Support.StringTable.LookupString(5670);
                Text14 = Support.StringTable.LookupString(5702);
                Text15 = Support.StringTable.LookupString(5728);
                Text16 = Support.StringTable.LookupString(5758);
                Text17 = Support.StringTable.LookupString(5782);
                Text18 = Support.StringTable.LookupString(5820);
                Text19 = Support.StringTable.LookupString(5852);
                Text20 = Support.StringTable.LookupString(5894);
                Text21 = Support.StringTable.LookupString(5930);
                Text22 = Support.StringTable.LookupString(5968);
                Text23 = Support.StringTable.LookupString(6002);
                Text24 = Support.StringTable.LookupString(6038);
                KeyIntValue1 = Support.StringTable.LookupString(6066);
                KeyIntValue2 = Support.StringTable.LookupString(6072);
                KeyIntValue3 = Support.StringTable.LookupString(6078);
                KeyIntValue4 = Support.StringTable.LookupString(6084);
                KeyLongValue = Support.StringTable.LookupString(6090);
                KeyFirstDate = Support.StringTable.LookupString(6096);
                KeyLastDate = Support.StringTable.LookupString(6102);
                KeyTextValue = Support.StringTable.LookupString(6108);
                Text33 = Support.StringTable.LookupString(6114);
                Text34 = Support.StringTable.LookupString(6122);
            }
        }

        /// <summary>
        /// Holds the persisted license values. SaveToString builds key and value text in the
        /// private buffer and encrypts it with Rijndael in CBC mode, and LoadFromString reverses
        /// those steps. Both methods need the same key and IV.
        /// </summary>
        internal class LicenseState
        {
            internal DateTime FirstDate;

            internal DateTime LastDate;

            internal int IntValue1;

            internal int IntValue2;

            internal int IntValue3;

            internal ulong LongValue;

            internal int IntValue4;

            internal string TextValue;

            /// <summary>
            /// SaveToString uses this as scratch space and leaves the Base64 result in it
            /// afterwards.
            /// </summary>
            private string buffer;

            public LicenseState()
            {
                RuntimeInit.InitHelper.EnsureInitialized();
                // Both dates start at today's local date with the time set to midnight, because
                // only year, month and day are passed to the constructor.
                this.FirstDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                this.LastDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                // IntValue3 starts at 1, while the other ints and LongValue keep their default of
                // zero.
                this.IntValue3 = 1;
                // Starting with empty strings keeps AppendKey's Length check and AppendValue's
                // string branch away from null.
                this.TextValue = "";
                this.buffer = "";
            }

            /// <summary>
            /// Base64 decoding, decryption and UTF-16 decoding happen before the try block. A
            /// malformed Base64 string, a wrong key or IV, or bad padding therefore throws to the
            /// caller instead of returning false. Only a failure while parsing fields returns
            /// false.
            /// </summary>
            internal bool LoadFromString(string text, byte[] key, byte[] iv)
            {
                byte[] encrypted = Convert.FromBase64String(text);
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                // The decryptor sits on the write side, so plain bytes land in memoryStream as the
                // ciphertext is written through.
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // The final block and its padding are only processed here, so memoryStream must
                // not be read before this call.
                cryptoStream.FlushFinalBlock();
                byte[] plain = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                text = Encoding.Unicode.GetString(plain, 0, plain.Length);
                try
                {
                    // The plain text is read as alternating key and value fields split on '|'.
                    // Dividing by two drops an unpaired last field: for five parts, the loop runs
                    // for i = 0 and 1 and reads pairs (0,1) and (2,3).
                    string[] parts = text.Split(new char[] { '|' });
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Each pair is tested against the keys in turn. A key that matches none is
                        // skipped, and a repeated key overwrites the earlier value, so the last
                        // occurrence wins.
                        if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyIntValue1)
                            this.IntValue1 = ParseInt(parts[i * 2 + 1]);
                        else
                        {
                            if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyIntValue2)
                                this.IntValue2 = ParseInt(parts[i * 2 + 1]);
                            else
                            {
                                if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyIntValue3)
                                    this.IntValue3 = ParseInt(parts[i * 2 + 1]);
                                else
                                {
                                    if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyIntValue4)
                                        this.IntValue4 = ParseInt(parts[i * 2 + 1]);
                                    else
                                    {
                                        if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyLongValue)
                                            this.LongValue = ParseULong(parts[i * 2 + 1]);
                                        else
                                        {
                                            if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyFirstDate)
                                                this.FirstDate = ParseDate(parts[i * 2 + 1]);
                                            else
                                            {
                                                if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyLastDate)
                                                    this.LastDate = ParseDate(parts[i * 2 + 1]);
                                                else
                                                {
                                                    if (parts[i * 2] == ActivationLicenseProvider.StringConstants.KeyTextValue)
                                                        this.TextValue = parts[i * 2 + 1];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A number that does not parse, or a date shorter than eight characters, ends
                    // here. Fields assigned before the failing pair keep their new values.
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Compares text with one looked-up string using ordinal equality and reports whether
            /// they match.
            /// </summary>
            internal bool IsSpecialValue(string text)
            {
                if (text == Support.StringTable.LookupString(6128))
                    return true;
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 on a null string gives 0; a non-numeric or out-of-range value
            /// throws, and inside LoadFromString that makes the load return false.
            /// </summary>
            internal int ParseInt(string text)
            {
                return Convert.ToInt32(text);
            }

            /// <summary>
            /// A negative number or a non-numeric value throws, and the caller's catch turns that
            /// into false.
            /// </summary>
            internal ulong ParseULong(string text)
            {
                return Convert.ToUInt64(text);
            }

            internal DateTime ParseDate(string text)
            {
                // The text must hold at least eight characters: characters 0 to 3 are the year, 4
                // and 5 the month, 6 and 7 the day. Anything after them is ignored. A short string
                // throws ArgumentOutOfRangeException, and an impossible month or day throws from
                // the DateTime constructor.
                string year = text.Substring(0, 4);
                string month = text.Substring(4, 2);
                string day = text.Substring(6, 2);
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }

            /// <summary>
            /// The buffer is rebuilt from scratch, so calling this twice on the same instance gives
            /// text for the current values only. The fields are written in a fixed order, one key
            /// followed by one value for each.
            /// </summary>
            internal string SaveToString(byte[] key, byte[] iv)
            {
                this.buffer = "";
                AppendKey(ActivationLicenseProvider.StringConstants.KeyIntValue1);
                AppendValue((object)this.IntValue1);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyIntValue2);
                AppendValue((object)this.IntValue2);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyIntValue3);
                AppendValue((object)this.IntValue3);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyIntValue4);
                AppendValue((object)this.IntValue4);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyLongValue);
                AppendValue((object)this.LongValue);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyFirstDate);
                AppendValue((object)this.FirstDate);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyLastDate);
                AppendValue((object)this.LastDate);
                AppendKey(ActivationLicenseProvider.StringConstants.KeyTextValue);
                AppendValue(this.TextValue);
                // The text is encoded as UTF-16, which matches the Encoding.Unicode decoding in
                // LoadFromString.
                byte[] plain = Encoding.Unicode.GetBytes(this.buffer);
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plain, 0, plain.Length);
                // The last block is padded and flushed here, before ToArray reads the ciphertext.
                cryptoStream.FlushFinalBlock();
                byte[] encrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The buffer ends up holding the Base64 ciphertext, which is also the return
                // value.
                this.buffer = Convert.ToBase64String(encrypted);
                return this.buffer;
            }

            /// <summary>
            /// A separator is added before every key except the first, because the buffer is empty
            /// only at the start of SaveToString.
            /// </summary>
            internal void AppendKey(string key)
            {
                if (this.buffer.Length > 0)
                    this.buffer += Support.StringTable.LookupString(6134);
                this.buffer += key;
            }

            /// <summary>
            /// Writes a looked-up separator followed by the value's text. The exact boxed type
            /// picks the format: int, DateTime, ulong or string. Any other type, including a null
            /// TextValue, reaches the throw at the end.
            /// </summary>
            internal void AppendValue(object value)
            {
                this.buffer += Support.StringTable.LookupString(6140);
                if (value is int)
                {
                    this.buffer += ((int)value).ToString();
                    return;
                }

                if (value is DateTime)
                {
                    // Year, month and day are each formatted with a looked-up format string and
                    // concatenated with no separator between them, to be read back by ParseDate's
                    // fixed positions.
                    this.buffer = this.buffer + ((DateTime)value).Year.ToString(Support.StringTable.LookupString(6146)) + ((DateTime)value).Month.ToString(Support.StringTable.LookupString(6154)) + ((DateTime)value).Day.ToString(Support.StringTable.LookupString(6162));
                    return;
                }

                if (value is ulong)
                {
                    this.buffer += ((ulong)value).ToString();
                    return;
                }

                if (value is string)
                {
                    this.buffer += value.ToString();
                    return;
                }

                // Reached for a value of any type not handled above, or for null.
                throw new Exception(Support.StringTable.LookupString(6170));
            }
        }

        private partial class LicenseRecord
        {
            /// <summary>
            /// Starts as an empty string.
            /// </summary>
            internal string Identifier;

            /// <summary>
            /// Starts as an empty ArrayList.
            /// </summary>
            internal ArrayList Entries;

            internal bool EnableTrialCheck;

            internal bool EnableRegistryStore;

            internal bool EnableFileStore;

            internal bool EnableLogging;

            internal bool EnableNetworkCheck;

            internal bool EnableBackup;

            internal bool EnableAutoRenew;

            internal bool EnableSilentMode;

            internal bool EnableTamperCheck;

            internal bool EnableOfflineMode;

            internal bool EnableStrictMode;

            internal string ProductName;

            internal bool EnableNotice;

            internal bool EnableReminder;

            internal bool EnableUpgradePrompt;

            internal string ContactEmail;

            internal string SupportUrl;

            internal int WarningDays;

            internal int GraceDays;

            internal bool EnableCounter;

            internal bool EnableExpiryCheck;

            internal int TrialDays;

            internal bool EnableLimit;

            internal DateTime ExpiryDate;

            internal bool EnableRetry;

            internal int MaxRetries;

            internal bool EnableLocking;

            internal int UsageLimit;

            internal bool EnableHardwareBinding;

            internal int LockWindowDays;

            internal bool EnableCodeSigning;

            internal int ProtectionLevel;

            internal bool EnableDebugCheck;

            internal bool RequireExactCount;

            internal bool EnableClockCheck;

            internal bool EnableProxyCheck;

            internal bool ShowWindowOnExpiry;

            internal bool EnableLocalCache;

            internal bool ShowTrialMessage;

            internal bool ShowExpiryMessage;

            internal bool EnableUpdateCheck;

            internal bool ShowStartupMessage;

            internal bool EnableFallback;

            internal bool EnableRebootPrompt;

            internal bool EnableWatermark;

            internal bool EnableTelemetry;

            internal string TrialMessageTemplate;

            internal string ExpiryMessageTemplate;

            internal string LicenseKey;

            internal string LicenseHolder;

            internal string LicenseEdition;

            internal string LicenseType;

            internal string StartupMessage;

            internal string LicenseVersion;

            internal string ActivationUrl;

            internal string ProductVersion;

            /// <summary>
            /// Starts as an empty Hashtable.
            /// </summary>
            internal Hashtable ExtraValues;

            /// <summary>
            /// Sets the defaults listed below. Every bool field that is not assigned here starts
            /// false, and every int field that is not assigned starts at zero.
            /// </summary>
            public LicenseRecord()
            {
                RuntimeInit.InitHelper.EnsureInitialized();
                this.Identifier = "";
                this.Entries = new ArrayList();
                this.EnableTrialCheck = true;
                this.EnableRegistryStore = true;
                this.EnableBackup = true;
                this.EnableTamperCheck = true;
                this.ProductName = "";
                this.EnableNotice = true;
                this.ContactEmail = Support.StringTable.LookupString(6206);
                this.SupportUrl = ActivationLicenseProvider.StringConstants.DefaultSupportUrl;
                // The numeric defaults are WarningDays 5, TrialDays 31, MaxRetries 20, UsageLimit
                // 10, LockWindowDays 60 and ProtectionLevel 1.
                this.WarningDays = 5;
                this.TrialDays = 31;
                // Unlike LicenseState's dates, this keeps the current time of day, so the default
                // expiry falls exactly 24 hours after construction in local time.
                this.ExpiryDate = DateTime.Now.AddDays(1);
                this.MaxRetries = 20;
                this.UsageLimit = 10;
                this.LockWindowDays = 60;
                this.ProtectionLevel = 1;
                this.RequireExactCount = true;
                this.EnableClockCheck = true;
                this.EnableProxyCheck = true;
                this.ShowWindowOnExpiry = true;
                this.EnableLocalCache = true;
                this.ShowTrialMessage = true;
                this.ShowExpiryMessage = true;
                this.EnableUpdateCheck = true;
                this.ShowStartupMessage = true;
                this.EnableFallback = true;
                this.EnableRebootPrompt = true;
                this.EnableWatermark = true;
                this.TrialMessageTemplate = Support.StringTable.LookupString(6224);
                this.ExpiryMessageTemplate = Support.StringTable.LookupString(6536);
                // The text fields below come from separate StringTable indexes, except
                // ActivationUrl, which starts empty.
                this.LicenseKey = Support.StringTable.LookupString(6758);
                this.LicenseHolder = Support.StringTable.LookupString(7186);
                this.LicenseEdition = Support.StringTable.LookupString(7456);
                this.LicenseType = Support.StringTable.LookupString(7630);
                this.StartupMessage = Support.StringTable.LookupString(7964);
                this.LicenseVersion = Support.StringTable.LookupString(8018);
                this.ActivationUrl = "";
                this.ProductVersion = Support.StringTable.LookupString(8180);
                this.ExtraValues = new Hashtable();
            }

            /// <summary>
            /// Expects content laid out as a four-byte little-endian length, then that many
            /// signature bytes, then the signed data. Any exception, including a null array,
            /// content shorter than four bytes or a negative length, makes it return false.
            /// </summary>
            internal bool VerifySignature(byte[] content)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(content);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0L;
                    // ReadBytes returns fewer bytes than asked for when the stream runs out, so
                    // signature.Length reflects what was actually read rather than the stored
                    // prefix.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // The data is the rest of the stream. For example, 100 bytes with a prefix of
                    // 64 gives 100 - 4 - 64 = 32 data bytes. A prefix of 200 gives a 96-byte
                    // signature and zero data bytes.
                    byte[] data = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
                    reader.Close();
                    // Passes the data and signature, together with what ix returns for a looked-up
                    // string, to Zj7K7DYdN, and returns that method's answer.
                    if (ActivationLicenseProvider.Zj7K7DYdN(ActivationLicenseProvider.ix(Support.StringTable.LookupString(8202)), data, signature))
                        return true;
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
