/*
 * Holds the fields of a license and exposes them as COM-visible properties that validate lazily.
 * Constructors give every numeric limit 32767 (short.MaxValue) and a default flag set, then may
 * apply a product key, a license key or a scope identity. Most property getters first call
 * Validate, which runs CheckActivation once and caches the outcome in Status2 until LicenseKey or
 * Reset clears it. Limit setters work only while IsLocked is true, and each keeps its bit in Flags
 * in step with the value. The Recorded properties read and write counters on Record only when
 * certain flag bits are set, and the Remaining properties subtract those counters from the limits,
 * never returning less than zero.
 */
namespace App.Licensing
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    internal partial class AssemblyBlobWriter
    {
        private const string SetterBlockedMessage = "Setting a license property is not allowed.";

        internal const int RevisionNumber = 37;

        /// <summary>
        /// Fields are assigned directly rather than through the property setters, so no IsLocked
        /// check runs and Flags is not derived from the values. The starting flag set holds none of
        /// the limited bits, which matches every limit starting at 32767 and the user count
        /// starting at 1.
        /// </summary>
        public AssemblyBlobWriter()
        {
            Mode = HashAlgorithmKind.Default;
            Certificate = null;
            IssuedAt = DateTime.MinValue;
            ExpiresAt = DateTime.MaxValue;
            Checksum = null;
            Owner = string.Empty;
            Origin = LicenseStatus.Unknown;
            Status2 = SettingState.NotChecked;

            // 32767 is the value at which the limit setters clear their limited bit, so these
            // defaults read as no limit.
            ExpiryDaysValue = 32767;
            ProductIdValue = 32767;
            CountValue = 32767;
            DeviceCountValue = 32767;

            MaxUsersValue = 32767;

            MinVersionValue = 32767;

            MaxVersionValue = 32767;

            // The UserCount setter clears UserCountLimited only when the value is exactly 1, so
            // this default matches the unlimited state.
            UserCountValue = 1;

            // flags
            Flags = AssemblyFlags.IsPerpetual | AssemblyFlags.IsOffline | AssemblyFlags.Standard;
            NotesValue = string.Empty;
        }

        internal string LicenseKeyValue;
        internal string NotesValue;
        internal byte[] LicenseBlob;
        internal AssemblyFlags Flags;
        /// <summary>
        /// Cached result of the last check. NotChecked makes the next Validate call run
        /// CheckActivation; Valid or Invalid is returned without checking again.
        /// </summary>
        internal SettingState Status2;
        internal short UserCountValue;
        internal short MaxUsersValue;
        internal short MinVersionValue;
        internal short MaxVersionValue;
        internal short ExpiryDaysValue;
        internal short ProductIdValue;
        internal short CountValue;
        internal short DeviceCountValue;
        internal byte[] Certificate;
        internal HashAlgorithmKind Mode;
        internal DateTime IssuedAt;
        internal DateTime ExpiresAt;
        internal TimeSpan Duration;
        internal string Owner;
        internal byte[] Checksum;
        private EventHandler validatedHandler;
        private TimerHandle initializedToken;
        private EventHandler changedHandler;
        private TimerHandle expiredToken;
        private ReportWriter reportStream;
        internal LicenseStatus Origin;
        private StateTracker cachedRecord;
        private ErrorTracker cachedInfo;
        private byte[] cachedKey;
        internal byte[] PublicKey = null;
        internal bool IsLocked = false;
        private bool isInitialized = true;
        /// <summary>
        /// Validate stores the exception from a failed check here under the LicenseStatus.Error
        /// key, replacing any earlier entry under that key.
        /// </summary>
        internal Hashtable Errors2 = new Hashtable();
        private bool isDirty = false;
        internal AssemblyMatchFlags Edition = AssemblyMatchFlags.None;
        internal ProductConstants CurrentScope = ProductConstants.Unspecified;
        internal string Publisher = string.Empty;
        internal string Vendor = string.Empty;
        internal string Version = string.Empty;
        internal string KeyText = string.Empty;
        internal string Description;
        private ValidationMode validationMode = ValidationMode.Default;
        private string lastError = string.Empty;
        internal AssemblyName ProviderAssemblyName;
        internal Assembly ProviderAssembly;
        internal string LoadedSource;
        internal string ProductCode;

        /// <summary>
        /// Runs the defaults first, then applies the product key.
        /// </summary>
        public AssemblyBlobWriter(string keyText)
            : this()
        {
            ProductKey = keyText;
        }

        /// <summary>
        /// Chains through the product-key constructor, so the defaults and ProductKey are in place
        /// before the LicenseKey setter resets the cached state and calls RefreshState.
        /// </summary>
        public AssemblyBlobWriter(string licenseKeyValue, string keyText)
            : this(keyText)
        {
            LicenseKey = licenseKeyValue;
        }

        public AssemblyBlobWriter(ProductConstants currentScope, string keyText)
            : this(currentScope, string.Empty, keyText)
        {
        }

        /// <summary>
        /// The identity is routed to Name, Email or Company according to the scope. For any other
        /// scope, including the empty identity passed by the two-argument overload, it is ignored.
        /// </summary>
        public AssemblyBlobWriter(ProductConstants currentScope, string identity, string keyText)
            : this()
        {
            Scope = currentScope;
            if (currentScope == ProductConstants.ByName) Name = identity;
            if (currentScope == ProductConstants.ByEmail) Email = identity;
            if (currentScope == ProductConstants.ByCompany) Company = identity;
            ProductKey = keyText;
        }

        public string LicenseKey
        {
            get
            {
                return LicenseKeyValue;
            }
            set
            {
                // The key is checked before anything changes, so a rejected key throws and leaves
                // the old key, LoadedSource and the cached status as they were.
                if (!IsValidKey(value)) throw new Exception(StringPool.GetString(1225));

                LicenseKeyValue = value;

                // reset internal data
                LoadedSource = null;
                // Returning Status2 to NotChecked makes the next getter that calls Validate check
                // again against the new key.
                Origin = LicenseStatus.Unknown;
                Status2 = SettingState.NotChecked;
                cachedRecord = null;
                cachedInfo = null;

                // RefreshState runs only after every cached field has been cleared.
                RefreshState();
            }
        }

        /// <summary>
        /// Clears the same cached state as the LicenseKey setter but keeps the current key, so the
        /// next Validate call checks it again.
        /// </summary>
        public void Reset()
        {
            // reset internal data
            LoadedSource = null;
            Origin = LicenseStatus.Unknown;
            Status2 = SettingState.NotChecked;
            cachedRecord = null;
            cachedInfo = null;

            RefreshState();
        }

        public string Notes
        {
            get
            {
                return NotesValue;
            }
            set
            {
                NotesValue = value;
            }
        }

        public bool IsLicensed()
        {
            return Validate();
        }

        /// <summary>
        /// Checks at most once per reset. Later calls return the cached Status2 even if the earlier
        /// check failed.
        /// </summary>
        internal bool Validate()
        {
            if (Status2 == SettingState.NotChecked)
            {
                try
                {
                    // Only a true result from CheckActivation marks the license valid.
                    Status2 = CheckActivation() ? SettingState.Valid : SettingState.Invalid;
                }
                catch (Exception ex)
                {
                    Status2 = SettingState.Invalid;
                    // An exception does not propagate. The license is marked invalid and the
                    // exception is kept for later inspection.
                    Errors2[LicenseStatus.Error] = ex;
                }
            }

            return Status2 == SettingState.Valid;
        }

        public short UserCount
        {
            get
            {
                Validate();
                return UserCountValue;
            }
            set
            {
                // Every limit and flag setter throws unless IsLocked is true. Nothing is written
                // when it throws.
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                UserCountValue = value;

                // Example: setting 5 sets UserCountLimited, and setting 1 afterwards clears it
                // again.
                if (UserCountValue == 1)
                    Flags &= ~AssemblyFlags.UserCountLimited;
                else
                    Flags |= AssemblyFlags.UserCountLimited;
            }
        }

        public bool HasUserCount
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.UserCountLimited) == 0);
            }
        }

        public short MaxUsers
        {
            get
            {
                Validate();
                return MaxUsersValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                MaxUsersValue = value;

                // Any value below 32767, including zero and negatives, sets UsersLimited. Only
                // exactly 32767 clears it.
                if (MaxUsersValue < 32767)
                    Flags |= AssemblyFlags.UsersLimited;
                else
                    Flags &= ~AssemblyFlags.UsersLimited;
            }
        }

        public bool HasMaxUsers
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.UsersLimited) == 0);
            }
        }

        public short MinVersion
        {
            get
            {
                Validate();
                return MinVersionValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                MinVersionValue = value;

                if (MinVersionValue < 32767)
                    Flags |= AssemblyFlags.MinVersionLimited;
                else
                    Flags &= ~AssemblyFlags.MinVersionLimited;
            }
        }

        public bool HasMinVersion
        {
            get
            {
                Validate();
                return (Flags & AssemblyFlags.MinVersionLimited) != 0;
            }
        }

        public short MaxVersion
        {
            get
            {
                Validate();
                return MaxVersionValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                MaxVersionValue = value;

                if (MaxVersionValue < 32767)
                    Flags |= AssemblyFlags.MaxVersionLimited;
                else
                    Flags &= ~AssemblyFlags.MaxVersionLimited;
            }
        }

        public short RecordedMinimum
        {
            get
            {
                Validate();
                // Reads Record.Minimum only when at least one of MaxVersionLimited, DeviceLimited,
                // CountLimited or ProductLimited is set. Otherwise it returns 0 and Record is not
                // touched.
                return (Flags & (AssemblyFlags.MaxVersionLimited | AssemblyFlags.DeviceLimited | AssemblyFlags.CountLimited | AssemblyFlags.ProductLimited)) != 0 ? (short)Record.Minimum : (short)0;
            }
            set
            {
                Validate();
                // When none of the four bits is set, the assignment is silently dropped.
                if ((Flags & (AssemblyFlags.MaxVersionLimited | AssemblyFlags.DeviceLimited | AssemblyFlags.CountLimited | AssemblyFlags.ProductLimited)) != 0) Record.Minimum = value;
            }
        }

        public short RemainingVersions
        {
            get
            {
                // The subtraction is done in int and cast back to short. Example: MaxVersion 10
                // and RecordedMinimum 12 give -2, which is returned as 0. Example: 32767 minus -5
                // is 32772, which wraps to -32764 when cast and is also returned as 0.
                short s = (short)(MaxVersion - RecordedMinimum);
                if (s < 0) return 0; else return s;
            }
        }

        public bool HasMaxVersion
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.MaxVersionLimited) == 0);
            }
        }

        public short ExpiryDays
        {
            get
            {
                Validate();
                return ExpiryDaysValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                ExpiryDaysValue = value;

                if (ExpiryDaysValue < 32767)
                    Flags |= AssemblyFlags.ExpiryLimited;
                else
                    Flags &= ~AssemblyFlags.ExpiryLimited;
            }
        }

        public bool HasExpiryDays
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.ExpiryLimited) == 0);
            }
        }

        public short ProductId
        {
            get
            {
                Validate();
                return ProductIdValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                ProductIdValue = value;

                if (ProductIdValue < 32767)
                    Flags |= AssemblyFlags.ProductLimited;
                else
                    Flags &= ~AssemblyFlags.ProductLimited;
            }
        }

        public short RecordedProductId
        {
            get
            {
                Validate();
                // The getter reads Record.ProductId only when Tracked is set. The setter writes it
                // when any of the four limit bits is set, so a value written here can read back as
                // 0.
                return (Flags & AssemblyFlags.Tracked) != 0 ? (short)Record.ProductId : (short)0;
            }
            set
            {
                Validate();
                if ((Flags & (AssemblyFlags.MaxVersionLimited | AssemblyFlags.DeviceLimited | AssemblyFlags.CountLimited | AssemblyFlags.ProductLimited)) != 0) Record.ProductId = value;
            }
        }

        public short RemainingProducts
        {
            get
            {
                // Example: ProductId 8 and RecordedProductId 3 give 5. A recorded value above the
                // limit gives 0.
                short s = (short)(ProductId - RecordedProductId);
                if (s < 0) return 0; else return s;
            }
        }

        public bool HasProductId
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.ProductLimited) == 0);
            }
        }

        public short Count
        {
            get
            {
                Validate();
                return CountValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                CountValue = value;
                // For a short, comparing with 0x7fff (32767) gives the same outcome as the
                // less-than tests in the other setters: any other value sets CountLimited.
                if (CountValue == 0x7fff)
                    Flags &= ~AssemblyFlags.CountLimited;
                else
                    Flags |= AssemblyFlags.CountLimited;
            }
        }

        public short RecordedCount
        {
            get
            {
                Validate();
                // Uses the same four-bit gate for both read and write, unlike the product and
                // device counters, which read through Tracked.
                return (Flags & (AssemblyFlags.MaxVersionLimited | AssemblyFlags.DeviceLimited | AssemblyFlags.CountLimited | AssemblyFlags.ProductLimited)) != 0 ? (short)Record.Count : (short)0;
            }
            set
            {
                Validate();
                if ((Flags & (AssemblyFlags.MaxVersionLimited | AssemblyFlags.DeviceLimited | AssemblyFlags.CountLimited | AssemblyFlags.ProductLimited)) != 0) Record.Count = value;
            }
        }

        public short RemainingCount
        {
            get
            {
                // Example: Count 100 and RecordedCount 30 give 70. With no limit bits set,
                // RecordedCount is 0 and the whole Count is returned.
                short s = (short)(Count - RecordedCount);
                if (s < 0) return 0; else return s;
            }
        }

        public bool HasCount
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.CountLimited) == 0);
            }
        }

        public short DeviceCount
        {
            get
            {
                Validate();
                return DeviceCountValue;
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                DeviceCountValue = value;

                if (DeviceCountValue < 32767)
                    Flags |= AssemblyFlags.DeviceLimited;
                else
                    Flags &= ~AssemblyFlags.DeviceLimited;
            }
        }

        public short RecordedDeviceCount
        {
            get
            {
                Validate();
                // Both the getter and the setter depend on the Tracked bit alone. When it is
                // clear, reads return 0 and writes are ignored.
                return (Flags & AssemblyFlags.Tracked) != 0 ? (short)Record.DeviceCount : (short)0;
            }
            set
            {
                Validate();
                if ((Flags & AssemblyFlags.Tracked) != 0) Record.DeviceCount = value;
            }
        }

        public short RemainingDevices
        {
            get
            {
                // Negative differences are returned as 0, as in the other Remaining properties.
                short s = (short)(DeviceCount - RecordedDeviceCount);
                if (s < 0) return 0; else return s;
            }
        }

        public bool HasDeviceCount
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.DeviceLimited) == 0);
            }
        }

        // flags

        public bool IsPerpetual
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.IsPerpetual) == 0);
            }
            set
            {
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                // The boolean flags map one to one onto a bit in Flags. Unlike the numeric limits,
                // they are not derived from any value.
                if (value)
                    Flags |= AssemblyFlags.IsPerpetual;
                else
                    Flags &= ~AssemblyFlags.IsPerpetual;
            }
        }

        public bool IsOffline
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.IsOffline) == 0);
            }
            set
            {
                // IsOffline is set by the constructor's default flag set, so clearing it needs
                // IsLocked to be true.
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.IsOffline;
                else
                    Flags &= ~AssemblyFlags.IsOffline;
            }
        }

        public bool IsEvaluation
        {
            get
            {
                Validate();
                return !((Flags & AssemblyFlags.IsEvaluation) == 0);
            }
            set
            {
                // IsEvaluation is not in the default flag set and becomes true only through this
                // setter while IsLocked is true.
                if (!IsLocked) throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.IsEvaluation;
                else
                    Flags &= ~AssemblyFlags.IsEvaluation;
            }
        }
    }
}
