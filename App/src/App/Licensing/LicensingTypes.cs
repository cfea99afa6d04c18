namespace App.Licensing
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Numerics;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// The outcome of a licence check. Valid is 0, since any other status counts as locked; the
    /// other values are bits, so one check can report several. Unknown, None and Unchecked all
    /// mean that the status still has to be worked out.
    /// </summary>
    [Flags]
    internal enum LicenseStatus
    {
        Valid = 0,
        Unchecked = 1 << 0,
        Unknown = Unchecked,
        None = Unchecked,
        Error = 1 << 1,
        NotInitialized = 1 << 2,
        Revoked = 1 << 3,
        MachineMismatch = 1 << 4,
        PastExpiry = 1 << 5,
        UsageModeDenied = 1 << 6,
        RecordCorrupt = 1 << 7,
        ProductIdExceeded = 1 << 8,
        CountExceeded = 1 << 9,
        DeviceCountExceeded = 1 << 10,
        InstanceLimitReached = 1 << 11,
        InitializeFailed = 1 << 12,
        Expired = 1 << 13,
        AssemblyNameInvalid = 1 << 14,
        SignatureInvalid = 1 << 15,
        EnvironmentDenied = 1 << 16,
        ChecksFailed = 1 << 17,
        IssueDateInvalid = 1 << 18,
        ExtraCheckFailed = 1 << 19,
        HostMismatch = 1 << 20,
        NameMismatch = 1 << 21,
        SignatureMismatch = 1 << 22,
        Initialized = 1 << 23,
        Loading = 1 << 24,
        Flagged = 1 << 25,
        Locked = 1 << 26
    }

    /// <summary>
    /// The cached result of checking the licence key; Unknown and NotChecked both ask for a check.
    /// </summary>
    internal enum SettingState
    {
        NotChecked,
        Unknown = NotChecked,
        Valid,
        Invalid
    }

    /// <summary>
    /// The licence's options, written as an Int32 at the head of the licence record. A bit named
    /// for a record section (hashed names) says that the section is present; readable names that
    /// the code uses for the same limit or option share its bit.
    /// </summary>
    [Flags]
    internal enum AssemblyFlags
    {
        Standard = 0,
        HasMode = 1 << 0,
        c0bf87a548ed757b6a2a7d0b0b5688658 = HasMode,
        c36f36d044d0db1103f4dca769a8c1004 = 1 << 1,
        CheckIssueDate = 1 << 2,
        c5a84dc61cc0190b34de152dc744c6f0f = CheckIssueDate,
        HasExpiry = 1 << 3,
        cb8f13dec1bf343df237392bb5891e0cd = HasExpiry,
        HasData = 1 << 4,
        ccce93b34b3a4b43f5f33e19936d972c5 = HasData,
        ExpiryLimited = 1 << 5,
        IsEvaluation = ExpiryLimited,
        c375069c0507e6285726622585b318fef = ExpiryLimited,
        ProductLimited = 1 << 6,
        ProductIdLimit = ProductLimited,
        cf04660e6c45caed8e4a7c259f94d0e09 = ProductLimited,
        CountLimited = 1 << 7,
        CountLimit = CountLimited,
        c2172bdbcc5787f7424bceee2a7b31c52 = CountLimited,
        DeviceLimited = 1 << 8,
        DeviceCountLimit = DeviceLimited,
        cb1f644037a11ad4da26f3e36fb70e374 = DeviceLimited,
        UsersLimited = 1 << 9,
        InstanceLimit = UsersLimited,
        c0b74c236d5cafae5198fe05e9dec5a7a = UsersLimited,
        MinVersionLimited = 1 << 10,
        InitializeTimer = MinVersionLimited,
        ca7964b4f648674fb53c119a0ed9faea2 = MinVersionLimited,
        MaxVersionLimited = 1 << 11,
        ExpiryTimer = MaxVersionLimited,
        ced3f327f038474605972c67092637c29 = MaxVersionLimited,
        UserCountLimited = 1 << 12,
        c4fbcce0c6c8f7240350c5b155b0dddee = UserCountLimited,
        HasText = 1 << 13,
        c7110f1b9bfe7dd65804655835a4259c6 = HasText,
        CheckAssemblyName = 1 << 14,
        c0fa400a7098c6aa28d4a46fa907c0214 = CheckAssemblyName,
        CustomChecks = 1 << 15,
        c20ca9d93ae8be81182d17ccd8519ca99 = CustomChecks,
        HasKey = 1 << 16,
        c18abe27037bc7d4d207199ec01598eac = HasKey,
        HasDuration = 1 << 17,
        c7c6b9947a1ddcf97820152e3faf5c34f = HasDuration,
        c6615455f421a1ca83dff73b48d50c13f = 1 << 18,
        CheckSignedAssembly = 1 << 19,
        cedd8166e17056cd3579ad137b848e148 = CheckSignedAssembly,
        c917e62e57bcac6f2bf9fa3b92531eafd = 1 << 20,
        c9a380aa80a09976d085a2278c6f11f83 = c917e62e57bcac6f2bf9fa3b92531eafd,
        ce0d1618b0ea91c29eadd9f7f8fb727a8 = 1 << 21,
        AllowDesignTime = 1 << 22,
        AllowRuntime = 1 << 23,
        ExtraCheck = 1 << 24,
        IsOffline = 1 << 25,
        IsPerpetual = 1 << 26,
        LoadOnValidate = 1 << 27,
        SyncState = LoadOnValidate,
        Locked = 1 << 28,
        Registered = 1 << 29,
        MachineRegistered = Registered,
        Persistent = 1 << 30,
        Tracked = 1 << 31
    }

    /// <summary>
    /// Which parts of the target assembly's identity the licence names and checks.
    /// </summary>
    [Flags]
    internal enum AssemblyMatchFlags : byte
    {
        None = 0,
        ce055ce85c231581864859d19ce3fbbb2 = None,
        Name = 1 << 0,
        c1e2d053405e95a0892a9bf1fdfeabe15 = Name,
        MajorVersion = 1 << 1,
        cfcbc7043d5b3f042d23da95b5072d0e0 = MajorVersion,
        MinorVersion = 1 << 2,
        ca810b9a1f9eaf9118741859029a823fc = MinorVersion,
        BuildNumber = 1 << 3,
        c0a0d74e491d6c97e10808c84489217ec = BuildNumber,
        Revision = 1 << 4,
        cb594b27c7456d4b0c5022b469ab661bb = Revision,
        PublicKeyToken = 1 << 5,
        cc264312979d960a8306d0f86771e29d1 = PublicKeyToken
    }

    internal enum HashAlgorithmKind
    {
        Default,
        None
    }

    /// <summary>
    /// Where the licence key is kept: Disk in the file Name, Registry at the path Email, Resource
    /// in the resource Company; the identity given with ByName, ByEmail or ByCompany is that place.
    /// ApplicationName keeps it nowhere but in the program.
    /// </summary>
    internal enum ProductConstants
    {
        Unspecified,
        Disk,
        ByName = Disk,
        Registry,
        ByEmail = Registry,
        Resource,
        ByCompany = Resource,
        ApplicationName
    }

    internal enum ValidationMode
    {
        Default
    }

    internal enum LoadResult
    {
        Success,
        Failed,
        InvalidKey,
        Outdated,
        PlainKey
    }

    /// <summary>The panel the activation dialog opens on; Auto skips it when nothing needs doing.</summary>
    internal enum EntryMode
    {
        ShowLicense,
        Local,
        Auto
    }

    /// <summary>A one-shot or repeating timer that calls its handler on a pool thread.</summary>
    internal class TimerHandle
    {
        private readonly System.Threading.Timer timer;

        public TimerHandle(uint dueMs, uint periodMs, EventHandler handler)
        {
            timer = new System.Threading.Timer(state => handler(this, EventArgs.Empty), null, dueMs, periodMs == 0 ? Timeout.Infinite : (long)periodMs);
        }

        public void Cancel()
        {
            timer.Dispose();
        }
    }

    /// <summary>A named semaphore: every holder of the same name shares its slots.</summary>
    internal class ReportWriter
    {
        private readonly Semaphore semaphore;

        public ReportWriter(int initial, int max, string name)
        {
            semaphore = new Semaphore(initial, max, name);
        }

        public bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            return semaphore.WaitOne(millisecondsTimeout, exitContext);
        }

        /// <summary>Gives back the given number of slots.</summary>
        public void WriteMarker(int count)
        {
            semaphore.Release(count);
        }

        public void Close()
        {
            semaphore.Close();
        }
    }

    /// <summary>
    /// The licence's usage record, kept in the registry under the key named by a hash of the
    /// licence key: uses of the current day (ProductId), users (Count), devices (DeviceCount),
    /// Minimum, minutes in use and the day the record refers to. A value that can't be read marks
    /// it corrupt.
    /// </summary>
    internal class StateTracker
    {
        internal AssemblyBlobWriter license;
        public int Minimum, ProductId, Count, DeviceCount, ElapsedTime, Rejections;
        public DateTime ReferenceDate = DateTime.Today;
        public bool IsCorrupt;

        public StateTracker(AssemblyBlobWriter license)
        {
            this.license = license;
            Read();
        }

        public int ElapsedMinutes
        {
            get { return ElapsedTime; }
        }

        private string KeyPath
        {
            get { return RalviNia.Settings.RegPath + "\\Usage\\" + HttpHelper.ToGuidString(license.LicenseKeyValue ?? string.Empty); }
        }

        private void Read()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    Minimum = (int)key.GetValue("Minimum", 0);
                    ProductId = (int)key.GetValue("ProductId", 0);
                    Count = (int)key.GetValue("Count", 0);
                    DeviceCount = (int)key.GetValue("DeviceCount", 0);
                    ElapsedTime = (int)key.GetValue("ElapsedTime", 0);
                    Rejections = (int)key.GetValue("Rejections", 0);
                    ReferenceDate = DateTime.FromBinary((long)key.GetValue("ReferenceDate", DateTime.Today.ToBinary()));
                    IsCorrupt = false;
                }
            }
            catch (Exception)
            {
                IsCorrupt = true;
            }
        }

        private void Write()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue("Minimum", Minimum);
                key.SetValue("ProductId", ProductId);
                key.SetValue("Count", Count);
                key.SetValue("DeviceCount", DeviceCount);
                key.SetValue("ElapsedTime", ElapsedTime);
                key.SetValue("Rejections", Rejections);
                key.SetValue("ReferenceDate", ReferenceDate.ToBinary(), RegistryValueKind.QWord);
            }
        }

        /// <summary>Reads the record again and counts this use; a new day starts the day's count anew.</summary>
        public void Refresh()
        {
            Read();
            if (ReferenceDate != DateTime.Today)
            {
                ReferenceDate = DateTime.Today;
                ProductId = 0;
            }
            ProductId++;
            Write();
        }

        public void NotifyRejected()
        {
            Rejections++;
            Write();
        }
    }

    /// <summary>Sums up the errors the last check kept, for the licence service.</summary>
    internal class ErrorTracker
    {
        internal AssemblyBlobWriter license;

        public ErrorTracker(AssemblyBlobWriter license)
        {
            this.license = license;
        }

        public string Text { get; private set; }

        public void Refresh()
        {
            var text = new System.Text.StringBuilder();
            foreach (DictionaryEntry error in license.Errors2)
                text.Append(error.Key).Append(": ").Append(((Exception)error.Value).Message).Append('\n');
            Text = text.ToString();
        }
    }

    internal static class EnvironmentCheck
    {
        /// <summary>A session on a terminal server is a restricted environment.</summary>
        public static bool IsRestricted()
        {
            return SystemInformation.TerminalServerSession;
        }
    }

    internal static class SignatureVerifier
    {
        /// <summary>
        /// Whether the assembly file carries a strong name; verified tells whether the file could
        /// be read at all.
        /// </summary>
        public static bool Verify(string path, bool force, ref bool verified)
        {
            verified = File.Exists(path);
            if (!verified)
                return false;
            byte[] key = AssemblyName.GetAssemblyName(path).GetPublicKey();
            return key != null && key.Length > 0;
        }
    }

    /// <summary>MD5 over data given in parts.</summary>
    internal class IncrementalHasher
    {
        private readonly MD5 md5 = MD5.Create();

        public void Update(byte[] data, int offset, int count)
        {
            md5.TransformBlock(data, offset, count, null, 0);
        }

        public void Finish(byte[] hash, int offset)
        {
            md5.TransformFinalBlock(new byte[0], 0, 0);
            md5.Hash.CopyTo(hash, offset);
        }
    }

    /// <summary>
    /// Reads the fields of a product key's header: a kind byte and the Int16 size field, then
    /// fields of an Int16 length and that many bytes.
    /// </summary>
    internal class TokenReader
    {
        private readonly byte[] data;
        private int offset = 3;

        private TokenReader(byte[] data)
        {
            this.data = data;
        }

        public static TokenReader FromBytes(byte[] data)
        {
            return new TokenReader(data);
        }

        public byte[] ReadPayload()
        {
            int length = BitConverter.ToInt16(data, offset);
            byte[] payload = new byte[length];
            Buffer.BlockCopy(data, offset + 2, payload, 0, length);
            offset += 2 + length;
            return payload;
        }
    }

    /// <summary>
    /// RSA with message recovery over the key in a product key's header: its fields are the
    /// modulus, the public exponent and, only where signing is allowed, the private exponent, each
    /// as little-endian bytes. Recover raises a signature to the public exponent; Derive signs a
    /// hash with the private exponent and fails when the header holds none.
    /// </summary>
    internal static class KeyDerivation
    {
        public static byte[] Recover(byte[] signature, byte[] header)
        {
            TokenReader reader = TokenReader.FromBytes(header);
            BigInteger modulus = ToNumber(reader.ReadPayload());
            return Power(signature, ToNumber(reader.ReadPayload()), modulus, HashHelper.ReadSizeField(header) / 8);
        }

        public static byte[] Derive(byte[] hash, byte[] header)
        {
            TokenReader reader = TokenReader.FromBytes(header);
            BigInteger modulus = ToNumber(reader.ReadPayload());
            reader.ReadPayload();
            return Power(hash, ToNumber(reader.ReadPayload()), modulus, HashHelper.ReadSizeField(header) / 8);
        }

        private static BigInteger ToNumber(byte[] littleEndian)
        {
            byte[] unsigned = new byte[littleEndian.Length + 1];
            littleEndian.CopyTo(unsigned, 0);
            return new BigInteger(unsigned);
        }

        private static byte[] Power(byte[] value, BigInteger exponent, BigInteger modulus, int length)
        {
            byte[] result = new byte[length];
            byte[] bytes = BigInteger.ModPow(ToNumber(value), exponent, modulus).ToByteArray();
            Buffer.BlockCopy(bytes, 0, result, 0, Math.Min(length, bytes.Length));
            return result;
        }
    }

    /// <summary>A line of text over a bar that shows value out of max.</summary>
    internal class ProgressRow : Control
    {
        public ProgressRow(string text, int value, int max)
        {
            Height = 44;
            var label = new Label { Text = text, Dock = DockStyle.Top, Height = 20 };
            var bar = new ProgressBar { Dock = DockStyle.Top, Height = 16, Maximum = Math.Max(1, max), Value = Math.Max(0, Math.Min(value, Math.Max(1, max))) };
            Controls.Add(bar);
            Controls.Add(label);
        }
    }
}
