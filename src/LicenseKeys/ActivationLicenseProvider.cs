namespace LargeIntegerMath
{
    internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider
    {
        private partial class LicenseRecord
        {
            internal bool ParseLicenseData(byte[] data)
            {
                try
                {
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                    stream.Position = 0L;
                    int headerLength = reader.ReadInt32();
                    byte[] header = reader.ReadBytes(headerLength);
                    byte[] body = reader.ReadBytes(System.Convert.ToInt32(stream.Length) - 4 - header.Length);
                    reader.Close();
                    string text = System.Text.Encoding.Unicode.GetString(body, 0, body.Length);
                    Entries.Clear();
                    ExtraValues.Clear();
                    string[] fields = text.Split('|');
                    for (int index = 0; index < fields.Length / 2; index++)
                    {
                        string key = fields[index * 2];
                        if (key == Support.StringTable.Get(9036))
                            EnableFileStore = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9080))
                            EnableLogging = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9114))
                            EnableTrialCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9136))
                            EnableRegistryStore = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9158))
                            EnableNetworkCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9186))
                            EnableBackup = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9196))
                            EnableAutoRenew = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9206))
                            EnableTamperCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9218))
                            EnableOfflineMode = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9226))
                            EnableStrictMode = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9250))
                            ProductName = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9276))
                            EnableSilentMode = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9286))
                            EnableNotice = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9308))
                            EnableReminder = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9336))
                            EnableUpgradePrompt = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9356))
                            ContactEmail = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9386))
                            SupportUrl = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9410))
                            WarningDays = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9454))
                            GraceDays = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9486))
                            EnableCounter = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9524))
                            EnableExpiryCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9556))
                            TrialDays = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9600))
                            EnableLimit = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9632))
                            ExpiryDate = ParseDate(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9676))
                            EnableRetry = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9700))
                            MaxRetries = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9736))
                            EnableLocking = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9754))
                            UsageLimit = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9784))
                            EnableHardwareBinding = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9808))
                            LockWindowDays = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9844))
                            EnableCodeSigning = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9866))
                            ProtectionLevel = ParseInt(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9900))
                            EnableDebugCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9916))
                            RequireExactCount = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(9964))
                            EnableClockCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10018))
                            EnableProxyCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10044))
                            ShowWindowOnExpiry = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10078))
                            EnableLocalCache = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10126))
                            ShowTrialMessage = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10152))
                            ShowExpiryMessage = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10178))
                            EnableUpdateCheck = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10216))
                            EnableFallback = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10262))
                            EnableRebootPrompt = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10298))
                            EnableWatermark = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10328))
                            EnableTelemetry = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10352))
                            ShowStartupMessage = ParseFlag(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10384))
                            TrialMessageTemplate = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10422))
                            ExpiryMessageTemplate = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10460))
                            LicenseKey = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10510))
                            LicenseHolder = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10568))
                            LicenseEdition = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10616))
                            LicenseType = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10658))
                            LicenseVersion = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10694))
                            StartupMessage = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10738))
                            ActivationUrl = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10782))
                            ProductVersion = DecodeText(fields[index * 2 + 1]);
                        else if (key == Support.StringTable.Get(10808))
                        {
                            string extraText = DecodeText(fields[index * 2 + 1]);
                            string[] extraFields = extraText.Split('|');
                            for (int extraIndex = 0; extraIndex < extraFields.Length / 2; extraIndex++)
                            {
                                ExtraValues.Add(extraFields[extraIndex * 2], extraFields[extraIndex * 2 + 1]);
                            }
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }

            internal bool ParseFlag(string value)
            {
                if (value == Support.StringTable.Get(10838))
                {
                    return true;
                }

                return false;
            }

            internal int ParseInt(string value)
            {
                return System.Convert.ToInt32(value);
            }

            internal string DecodeText(string value)
            {
                if (value.Length != 0)
                {
                    byte[] bytes = System.Convert.FromBase64String(value);
                    return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }

                return "";
            }

            internal System.DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                return new System.DateTime(System.Convert.ToInt32(year), System.Convert.ToInt32(month), System.Convert.ToInt32(day));
            }
        }

        [System.Web.Services.WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
        [System.ComponentModel.DesignerCategory("code")]
        [System.Diagnostics.DebuggerStepThrough]
        [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
        internal class ActivationServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol
        {
            private System.Threading.SendOrPostCallback ActivateOperationCompleted;

            public ActivationServiceClient(string url)
            {
                this.Url = url;
            }

            public event ActivateCompletedHandler ActivateCompleted;

            [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            [return: System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
            public byte[] Activate([System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] license)
            {
                object[] results = this.Invoke(Support.StringTable.Get(10844), new object[] { license });
                return ((byte[])(results[0]));
            }

            public System.IAsyncResult BeginActivate(byte[] license, System.AsyncCallback callback, object asyncState)
            {
                return this.BeginInvoke(Support.StringTable.Get(10864), new object[] { license }, callback, asyncState);
            }

            public byte[] EndActivate(System.IAsyncResult asyncResult)
            {
                object[] results = this.EndInvoke(asyncResult);
                return ((byte[])(results[0]));
            }

            public void ActivateAsync(byte[] license)
            {
                this.ActivateAsync(license, null);
            }

            public void ActivateAsync(byte[] license, object userState)
            {
                if ((this.ActivateOperationCompleted == null))
                {
                    this.ActivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
                }

                this.InvokeAsync(Support.StringTable.Get(10884), new object[] { license }, this.ActivateOperationCompleted, userState);
            }

            private void OnActivateOperationCompleted(object arg)
            {
                if ((this.ActivateCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    this.ActivateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            public void CancelActivate(object userState)
            {
                this.CancelAsync(userState);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        [System.ComponentModel.DesignerCategory("code")]
        [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
        internal class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
        {
            private object[] results;

            internal ActivateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                        base(exception, cancelled, userState)
            {
                this.results = results;
            }

            public byte[] Result
            {
                get
                {
                    this.RaiseExceptionIfNecessary();
                    return ((byte[])(this.results[0]));
                }
            }
        }

        private class StartupChecker
        {
            internal System.Threading.Timer StartupTimer;

            private LicenseRecord record;

            private System.Reflection.Assembly assembly;

            public StartupChecker(LicenseRecord record, System.Reflection.Assembly assembly)
            {
                this.assembly = assembly;
                this.record = record;
            }

            internal void RunStartupCheck(object state)
            {
                try
                {
                    StartupTimer.Dispose();
                }
                catch
                {
                }

                try
                {
                    ActivationHost.GetInstance().SetMode(ActivationMode.Expired);
                    if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Restart)
                        ActivationHost.GetInstance().RestartApplication(ActivationHost.GetInstance().GetMainWindow());
                    if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Exit)
                        ActivationHost.GetInstance().ExitApplication(ActivationHost.GetInstance().GetMainWindow());
                    if (record.ShowStartupMessage)
                    {
                        ReminderTicker.ReminderTimer = new System.Threading.Timer(new ReminderTicker().OnReminderTick, null, 90000, 30000);
                        if (record.ShowWindowOnExpiry)
                        {
                            try
                            {
                                EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                            }
                            catch
                            {
                            }
                        }

                        string message = record.StartupMessage;
                        ShowMessage(message);
                    }

                    if (record.ShowWindowOnExpiry)
                    {
                        try
                        {
                            TerminateProcess(GetCurrentProcess(), 1);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private class ReminderTicker
        {
            internal static System.Threading.Timer ReminderTimer;

            internal void OnReminderTick(object state)
            {
                ReminderTimer.Dispose();
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        private class ExpiryChecker
        {
            internal System.Threading.Timer ExpiryTimer;

            internal int RequiredCount;

            internal int CheckCount;

            internal TrialChecker TrialChecker;

            private LicenseRecord record;

            private LicenseState state;

            private System.Type ownerType;

            private byte[] keyBytes = new byte[] { };

            private byte[] ivBytes = new byte[] { };

            public ExpiryChecker(LicenseRecord record, LicenseState state, System.Type ownerType, byte[] keyBytes, byte[] ivBytes)
            {
                this.record = record;
                this.state = state;
                this.ownerType = ownerType;
                this.keyBytes = keyBytes;
                this.ivBytes = ivBytes;
            }

            internal void CheckExpiry(object timerState)
            {
                lock (SyncRoot)
                {
                    if (System.DateTime.Compare(System.DateTime.Now, state.LastDate) >= 0)
                    {
                        state.LastDate = System.DateTime.Now;
                        try
                        {
                            string rootPath = LicenseConstants.RegistryBasePath;
                            string subKeyName = secretText + Support.StringTable.Get(10904);
                            Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
                            if (UseLocalMachine())
                                hive = Microsoft.Win32.Registry.LocalMachine;
                            Microsoft.Win32.RegistryKey key = hive.OpenSubKey(rootPath + subKeyName, false);
                            if (key == null)
                            {
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                if (UseLocalMachine())
                                    hive = Microsoft.Win32.Registry.LocalMachine;
                                key = hive.CreateSubKey(rootPath + subKeyName);
                            }

                            hive = Microsoft.Win32.Registry.CurrentUser;
                            if (UseLocalMachine())
                                hive = Microsoft.Win32.Registry.LocalMachine;
                            key = hive.OpenSubKey(rootPath + subKeyName, true);
                            if (key != null)
                            {
                                key.SetValue(Support.StringTable.Get(10910), state.SaveToString(keyBytes, ivBytes));
                                key.Close();
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString().Length > 0 && System.IO.File.Exists(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()))
                                WriteConfigFile(System.IO.Path.GetDirectoryName(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()), ConfigText, state.SaveToString(keyBytes, ivBytes));
                        }
                        catch
                        {
                        }

                        try
                        {
                            System.IO.FileStream file = new System.IO.FileStream(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + LicenseConstants.DataFolderName + ConfigText, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(state.SaveToString(keyBytes, ivBytes));
                            file.Write(bytes, 0, bytes.Length);
                            file.Close();
                        }
                        catch
                        {
                        }
                    }

                    if (state.LastDate >= record.ExpiryDate)
                    {
                        TrialChecker.CheckCount++;
                        CheckCount++;
                        if ((record.RequireExactCount && RequiredCount == CheckCount) || (!record.RequireExactCount && CheckCount > 0))
                        {
                            try
                            {
                                ActivationHost.GetInstance().SetMode(ActivationMode.Expired);
                                if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Restart)
                                    ActivationHost.GetInstance().RestartApplication(ActivationHost.GetInstance().GetMainWindow());
                                if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Exit)
                                    ActivationHost.GetInstance().ExitApplication(ActivationHost.GetInstance().GetMainWindow());
                                ExpiryTimer.Dispose();
                                if (record.ShowExpiryMessage)
                                {
                                    string message = record.ExpiryMessageTemplate;
                                    message = message.Replace(LicenseConstants.ExpiryDateToken, record.ExpiryDate.ToString());
                                    message = message.Replace(LicenseConstants.CurrentDateToken, System.DateTime.Now.ToString());
                                    if (record.ShowWindowOnExpiry)
                                    {
                                        ReminderTicker.ReminderTimer = new System.Threading.Timer(new ReminderTicker().OnReminderTick, null, 90000, 30000);
                                        try
                                        {
                                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    ShowMessage(message);
                                }

                                if (record.ShowWindowOnExpiry)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }

                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        private class TrialChecker
        {
            internal System.Threading.Timer TrialTimer;

            private LicenseRecord record;

            private LicenseState state;

            internal int RequiredCount;

            internal int CheckCount;

            internal ExpiryChecker ExpiryChecker;

            private System.Type ownerType;

            private byte[] keyBytes = new byte[] { };

            private byte[] ivBytes = new byte[] { };

            public TrialChecker(LicenseRecord record, LicenseState state, System.Type ownerType, byte[] keyBytes, byte[] ivBytes)
            {
                this.record = record;
                this.state = state;
                this.ownerType = ownerType;
                this.keyBytes = keyBytes;
                this.ivBytes = ivBytes;
            }

            internal void CheckTrialDays(object timerState)
            {
                lock (SyncRoot)
                {
                    int daysBefore = state.IntValue1;
                    if (daysBefore != state.IntValue1 + System.Math.Abs(System.DateTime.Now.Subtract(state.LastDate).Days))
                    {
                        state.IntValue1 += System.Math.Abs(System.DateTime.Now.Subtract(state.LastDate).Days);
                        System.DateTime today = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                        state.LastDate = today;
                        ActivationHost.GetInstance().SetDaysUsed(state.IntValue1);
                        try
                        {
                            string rootPath = LicenseConstants.RegistryBasePath;
                            string subKeyName = secretText + Support.StringTable.Get(10916);
                            Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
                            if (UseLocalMachine())
                                hive = Microsoft.Win32.Registry.LocalMachine;
                            Microsoft.Win32.RegistryKey key = hive.OpenSubKey(rootPath + subKeyName, false);
                            if (key == null)
                            {
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                if (UseLocalMachine())
                                    hive = Microsoft.Win32.Registry.LocalMachine;
                                key = hive.CreateSubKey(rootPath + subKeyName);
                            }

                            hive = Microsoft.Win32.Registry.CurrentUser;
                            if (UseLocalMachine())
                                hive = Microsoft.Win32.Registry.LocalMachine;
                            key = hive.OpenSubKey(rootPath + subKeyName, true);
                            if (key != null)
                            {
                                key.SetValue(Support.StringTable.Get(10922), state.SaveToString(keyBytes, ivBytes));
                                key.Close();
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString().Length > 0 && System.IO.File.Exists(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()))
                                WriteConfigFile(System.IO.Path.GetDirectoryName(Support.StringTable.GetAssemblyLocation(ownerType.Assembly).ToString()), ConfigText, state.SaveToString(keyBytes, ivBytes));
                        }
                        catch
                        {
                        }

                        try
                        {
                            System.IO.FileStream file = new System.IO.FileStream(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + LicenseConstants.DataFolderName + ConfigText, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(state.SaveToString(keyBytes, ivBytes));
                            file.Write(bytes, 0, bytes.Length);
                            file.Close();
                        }
                        catch
                        {
                        }
                    }

                    if (state.IntValue1 > record.TrialDays)
                    {
                        ExpiryChecker.CheckCount++;
                        CheckCount++;
                        if ((record.RequireExactCount && RequiredCount == CheckCount) || (!record.RequireExactCount && CheckCount > 0))
                        {
                            try
                            {
                                ActivationHost.GetInstance().SetMode(ActivationMode.Expired);
                                if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Restart)
                                    ActivationHost.GetInstance().RestartApplication(ActivationHost.GetInstance().GetMainWindow());
                                if (ActivationHost.GetInstance().GetRestartAction() == RestartAction.Exit)
                                    ActivationHost.GetInstance().ExitApplication(ActivationHost.GetInstance().GetMainWindow());
                                TrialTimer.Dispose();
                                if (record.ShowTrialMessage)
                                {
                                    int daysLeft = record.TrialDays - state.IntValue1;
                                    if (daysLeft < 0)
                                    {
                                        daysLeft = 0;
                                    }

                                    string message = record.TrialMessageTemplate;
                                    message = message.Replace(LicenseConstants.DaysUsedToken, state.IntValue1.ToString());
                                    message = message.Replace(LicenseConstants.TrialDaysToken, record.TrialDays.ToString());
                                    message = message.Replace(LicenseConstants.DaysLeftToken, daysLeft.ToString());
                                    if (record.ShowWindowOnExpiry)
                                    {
                                        ReminderTicker.ReminderTimer = new System.Threading.Timer(new ReminderTicker().OnReminderTick, null, 90000, 30000);
                                        try
                                        {
                                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    ShowMessage(message);
                                }

                                if (record.ShowWindowOnExpiry)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }

                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        private partial class RenewalChecker
        {
            internal System.Threading.Timer RenewalTimer;

            private LicenseRecord record;

            private LicenseState state;

            private System.Type ownerType;

            private byte[] keyBytes = new byte[] { };

            private byte[] ivBytes = new byte[] { };

            public RenewalChecker(LicenseRecord record, LicenseState state, System.Type ownerType, byte[] keyBytes, byte[] ivBytes)
            {
                this.record = record;
                this.state = state;
                this.ownerType = ownerType;
                this.keyBytes = keyBytes;
                this.ivBytes = ivBytes;
            }
        }
    }
}
