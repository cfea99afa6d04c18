using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace App.Licensing
{
    /// <summary>
    /// Holds the license options and data and validates them for the current machine.
    /// </summary>
    internal partial class AssemblyBlobWriter
    {
        /// <summary>
        /// Gets or sets the registered option flag.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                Validate();
                return (Flags & AssemblyFlags.Registered) != 0;
            }

            set
            {
                // Every setter throws InvalidOperationException unless IsLocked is true.
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.Registered;
                else
                    Flags &= ~AssemblyFlags.Registered;
            }
        } // End Property public IsRegistered

        /// <summary>
        /// Gets or sets the locked option flag.
        /// </summary>
        public bool IsLocked3
        {
            get
            {
                Validate();
                return (Flags & AssemblyFlags.Locked) != 0;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.Locked;
                else
                    Flags &= ~AssemblyFlags.Locked;
            }
        } // End Property public IsLocked3

        /// <summary>
        /// Gets or sets the persistent option flag.
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                Validate();
                return (Flags & AssemblyFlags.Persistent) != 0;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.Persistent;
                else
                    Flags &= ~AssemblyFlags.Persistent;
            }
        } // End Property public IsPersistent

        /// <summary>
        /// Verifies the license blob when both the key value and the key text are present.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        internal bool CheckActivation()
        {
            // Verify is called only when both values are present; otherwise the result is false
            // without checking.
            if (!HttpHelper.IsNullOrEmpty(LicenseKeyValue) && !HttpHelper.IsNullOrEmpty(KeyText))
                return HashHelper.Verify(this, LicenseBlob);

            return false;
        } // End Method internal Boolean CheckActivation()

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose3()
        {
            this.Dispose2(true);
            // Dispose2 has already done the cleanup, so finalization is not needed.
            GC.SuppressFinalize(this);
        } // End Method public Dispose3

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">Releases resources if true.</param>
        protected virtual void Dispose2(bool disposing)
        {

            if (disposing)
            {
                // The instance handle is closed and both timers are released before SaveState
                // runs, which comes last.
                this.CloseReportStream(true);
		        this.ReleaseInitializedToken();
		        this.ReleaseExpiredToken();
                this.SaveState();
            } // End If (true)
        } // End Sub Dispose2

        /// <summary>
        /// Gets or sets the key bytes (at most 255 bytes).
        /// </summary>
        internal byte[] LicenseKey2
        {
            get
            {
                Validate();
                return this.Certificate;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                // Null is allowed and clears the key. An array longer than 255 bytes is rejected
                // before anything is changed.
                if ((value != null) && ((value.Length > Byte.MaxValue)))
                    throw new Exception(StringPool.GetString(1498));

                // Trailing zero bytes are trimmed first, and HasKey follows the trimmed result, so
                // input that trims to empty clears HasKey.
                this.Certificate = HttpHelper.TrimTrailingZeros(value);

                if (HttpHelper.IsNullOrEmpty(this.Certificate))
                    this.Flags &= ~AssemblyFlags.HasKey;
                else
                    this.Flags |= AssemblyFlags.HasKey;
            } // End Set
        } // End Property internal LicenseKey2


        /// <summary>
        /// Gets a flag indicating the key bytes are present.
        /// </summary>
        internal bool HasLicenseKey
        {
            get
            {
                Validate();
                return ((this.Certificate != null) && (this.Certificate.Length > 0));
            }

        }// End Propety internal HasLicenseKey

        /// <summary>
        /// Gets or sets the mode value.
        /// </summary>
        public HashAlgorithmKind Status3
        {
            get
            {
                Validate();
                return Mode;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                this.Mode = value;

                // HasMode mirrors whether Mode is anything other than None.
                if (this.Mode != HashAlgorithmKind.None)
                    this.Flags |= AssemblyFlags.HasMode;
                else
                    this.Flags &= ~AssemblyFlags.HasMode;
            } // End Set
        } // End Property public Status3

        /// <summary>
        /// Gets a flag indicating a mode other than none is set.
        /// </summary>
        public bool HasStatus
        {
            get
            {
                Validate();
                return (this.Mode != HashAlgorithmKind.None);
            }

        } // End Property public HasStatus

        /// <summary>
        /// Gets the date time stamp for the issuance of the license.
        /// </summary>
        public DateTime Expiry
        {
            get
            {
                Validate();
                return this.IssuedAt;
            } // End Get

        }// End Property public Expiry

        /// <summary>
        /// Gets or sets a long representing the file time of the issuance of the license.
        /// </summary>
        public long ExpiryFileTime
        {
            get
            {
                Validate();
                // ToFileTime throws for dates before 1601 UTC, so the unset MinValue is reported
                // as 0.
                return ((this.IssuedAt == DateTime.MinValue) ? (long)0 : this.IssuedAt.ToFileTime());
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                // The value is read as a local file time. A value of 0 gives the 1601 start of the
                // file time range, not MinValue.
                this.IssuedAt = System.DateTime.FromFileTime(value);
            }
        } // End Property public ExpiryFileTime

        /// <summary>
        /// Gets or sets the expiry date time stamp for the license.
        /// </summary>
        public DateTime LastChecked
        {
            get
            {
                Validate();
                return this.ExpiresAt;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                this.ExpiresAt = value;

                // DateTime.MaxValue means there is no expiry, and it clears HasExpiry.
                if (this.ExpiresAt != DateTime.MaxValue)
                    this.Flags |= AssemblyFlags.HasExpiry;
                else
                    this.Flags &= ~AssemblyFlags.HasExpiry;
            } // End Set

        } // End Property public LastChecked

        /// <summary>
        /// Gets or sets the time span the license is valid for.
        /// </summary>
        public TimeSpan GracePeriod
        {
            get
            {
                Validate();
                return this.Duration;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                this.Duration = value;

                // Only a span of exactly zero clears HasDuration; a negative span still sets it.
                if (this.Duration.Ticks == 0)
                    this.Flags &= ~AssemblyFlags.HasDuration;
                else
                    this.Flags |= AssemblyFlags.HasDuration;
            } // End Set

        } // End Property public GracePeriod

        /// <summary>
        /// Gets a flag indicating a non-zero valid time span is set.
        /// </summary>
        public Boolean IsInGracePeriod
        {
            get
            {
                Validate();
                return ((this.Flags & AssemblyFlags.HasDuration) != 0);
            }
        } // End Property public IsInGracePeriod

        /// <summary>
        /// Gets the reference date of the usage record, or the minimum value when no usage limit is checked.
        /// </summary>
        public DateTime ReferenceDate
        {
            get
            {
                Validate();
                // The record is read only when at least one of the four usage flags is set;
                // otherwise MinValue is returned.
                return ((this.Flags & (AssemblyFlags.ProductIdLimit | AssemblyFlags.CountLimit | AssemblyFlags.DeviceCountLimit | AssemblyFlags.ExpiryTimer)) != 0 ? this.Record.ReferenceDate : DateTime.MinValue);
            } // End Get

        } // End Property public ReferenceDate

        /// <summary>
        /// Gets a flag indicating the expiry date time is valid (not Maximum value).
        /// </summary>
        public bool HasLastChecked
        {
            get
            {
                Validate();
                return ((this.Flags & AssemblyFlags.HasExpiry) != 0);
            }

        } // End Property public HasLastChecked

        /// <summary>
        /// Gets or sets the License Statement.
        /// </summary>
        public string LicenseText
        {
            get
            {
                Validate();
                return this.Owner;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                this.Owner = value;

                // Both null and an empty string clear HasText.
                if ((this.Owner != null) && (this.Owner.Length > 0))
                    this.Flags |= AssemblyFlags.HasText;
                else
                    this.Flags &= ~AssemblyFlags.HasText;
            } // end set

        } // End Property public LicenseText

        /// <summary>
        /// Gets a flag indicating the license contains Statement data.
        /// </summary>
        public bool HasLicenseText
        {
            get
            {
                Validate();
                return ((this.Flags & AssemblyFlags.HasText) != 0);
            }

        } // End Property public HasLicenseText

        /// <summary>
        /// Gets or sets the Key Data.
        /// </summary>
        public byte[] LicenseData
        {
            get
            {
                Validate();
                return this.Checksum;
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                // Null and empty arrays are treated the same: the data is stored as null and
                // HasData is cleared.
                if ((value == null) || (value.Length == 0))
                {
                    this.Checksum = null;
                    this.Flags &= ~AssemblyFlags.HasData;
                }
                else
                {
                    this.Checksum = value;
                    this.Flags |= AssemblyFlags.HasData;
                } // End If else
            } // end set

        } // End Property public LicenseData

        /// <summary>
        /// Gets a flag indicating the license contains Key data.
        /// </summary>
        public bool HasLicenseData
        {
            get
            {
                Validate();
                return ((this.Flags & AssemblyFlags.HasData) != 0);
            }

        } // End Property public HasLicenseData

        /// <summary>
        /// Gets or sets the Base64 string version of the Key.
        /// </summary>
        public string LicenseDataBase64
        {
            get
            {
                Validate();
                return ((this.HasLicenseData) ? System.Convert.ToBase64String(this.Checksum) : string.Empty);
            }

            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                // Null or empty input is ignored and leaves the existing data in place; it does
                // not clear it. Text that is not valid Base64 makes FromBase64String throw.
                if (value == null || value.Length <= 0) return;
                byte[] keyB = System.Convert.FromBase64String(value);
                this.LicenseData = keyB;
            } // End Set

        } // End Property public LicenseDataBase64

        /// <summary>
        /// Virtual method to check the key data against the machine identification code.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        public virtual Boolean MatchesMachine()
        {
            Boolean returnValue = false;

            try
            {
                // The fingerprint is rebuilt on every call, so a change to IsMachineBound or to
                // the machine name changes the result.
                byte[] serverCode = this.GetMachineFingerprint();

                if (this.Checksum.Length != serverCode.Length)
                    return false;

                for (int i = 0; i < this.Checksum.Length; i++)
                    if (serverCode[i] != this.Checksum[i])
                        return false;

                returnValue = true;
            }
            catch (Exception ex)
            {
                // This also catches a null Checksum. The exception is stored under MachineMismatch
                // and false is returned.
                this.Errors2[(object)LicenseStatus.MachineMismatch] = ex;
                returnValue = false;
            } // End try catch

            return returnValue;
        } // End Function public virtual Boolean MatchesMachine()

        /// <summary>
        /// Gets or sets a flag to hash the machine identification code.
        /// </summary>
        public Boolean IsMachineBound
        {
            get
            {
                return (this.isInitialized);
            } // End Get

            set
            {
                this.isInitialized = value;
            }
        } // End Property public IsMachineBound

        /// <summary>
        /// Virtual method that returns a byte array representing the machine identification code.
        /// </summary>
        public virtual byte[] GetMachineFingerprint()
        {
            string machineName = string.Empty;

            try
            {
                // If the machine name cannot be read, the fingerprint is built from an empty
                // string.
                machineName = System.Environment.MachineName;
            }
            catch { } // Swallow exception.

            byte[] returnArray = System.Text.Encoding.UTF8.GetBytes(machineName);

            // When IsMachineBound is set, the raw name bytes are hashed. Stored license data
            // matches only if it was made with the same setting.
            if (this.isInitialized)
                returnArray = HashHelper.ComputeHash(returnArray, 32771u);

            return returnArray;
        } // End Method public virtual byte[] GetMachineFingerprint()

        /// <summary>
        /// Gets the String version of the machine identification code.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string GetMachineFingerprintText()
        {
            string returnString = System.String.Empty;

            byte[] codeArray = this.GetMachineFingerprint();

            // An empty fingerprint gives an empty string rather than an empty Base64 value.
            if (HttpHelper.IsNullOrEmpty(codeArray))
                return returnString;

            returnString = System.Convert.ToBase64String(codeArray);

            return returnString;
        } // End Method public string GetMachineFingerprintText()

        /// <summary>
        /// Method to check that this license is valid for the current machine.
        /// </summary>
        internal LicenseStatus Validate2()
        {
            try
            {
                // Each run starts clean: errors from an earlier run are dropped and Origin is
                // reset to Valid. Failed checks are OR'ed in, so a single run can report several
                // flags.
                Errors2.Clear();

                this.Origin = LicenseStatus.Valid;

                // If Validate fails, none of the other checks run and only NotInitialized is
                // reported.
                if (!this.Validate())
                {
                    this.Origin = this.Origin | LicenseStatus.NotInitialized;
                    return this.Origin;
                } // End If (!Validate())

                // This runs ahead of every other check.
                if ((this.Flags & AssemblyFlags.LoadOnValidate) != 0)
                    this.LoadLicense();

                if (this.IsRevoked())
                    this.Origin = this.Origin | LicenseStatus.Revoked;

                if ((this.Flags & AssemblyFlags.Registered) != 0)
                    this.ClearFlaggedStatus();

                // Check the machine identification code.
                if ((this.Flags & AssemblyFlags.HasData) != 0)
                    if (!this.MatchesMachine())
                        this.Origin = this.Origin | LicenseStatus.MachineMismatch;

                // Check for ValidUntilDateTime input.
                if ((this.Flags & AssemblyFlags.HasExpiry) != 0)
                    if (System.DateTime.Now > this.ExpiresAt)
                        this.Origin = this.Origin | LicenseStatus.PastExpiry;

                // Check the usage mode.
                if ((this.Flags & (AssemblyFlags.AllowDesignTime | AssemblyFlags.AllowRuntime)) != 0)
                {
                    // Check if we are in designer/ide env.
                    if ((LicenseManager.UsageMode == LicenseUsageMode.Designtime) && ((this.Flags & AssemblyFlags.AllowDesignTime)) == 0)
                        this.Origin = this.Origin | LicenseStatus.UsageModeDenied;

                    // Check if we are not in IDE env.
                    if ((LicenseManager.UsageMode == LicenseUsageMode.Runtime) && ((this.Flags & AssemblyFlags.AllowRuntime) == 0))
                        this.Origin = this.Origin | LicenseStatus.UsageModeDenied;
                } // End If ((UsageMode Vs) checks

                // Check the usage record limits.
                if ((this.Flags & (AssemblyFlags.ProductIdLimit | AssemblyFlags.CountLimit | AssemblyFlags.DeviceCountLimit | AssemblyFlags.ExpiryTimer)) != 0)
                {
                    // A corrupt record skips Refresh and all three limit comparisons, so only
                    // RecordCorrupt is reported for them.
                    if (this.Record.IsCorrupt)
                        this.Origin = this.Origin | LicenseStatus.RecordCorrupt;
                    else
                    {
                        // The record is refreshed before the comparisons so they use current
                        // counts. Each comparison is strictly greater than, so reaching the limit
                        // exactly still passes.
                        this.Record.Refresh();

                        if (((this.Flags & AssemblyFlags.ProductIdLimit) != 0) && (this.Record.ProductId > this.ProductIdValue))
                            this.Origin = this.Origin | LicenseStatus.ProductIdExceeded;

                        if (((this.Flags & AssemblyFlags.CountLimit) != 0) && (this.Record.Count > this.CountValue))
                            this.Origin = this.Origin | LicenseStatus.CountExceeded;

                        if (((this.Flags & AssemblyFlags.DeviceCountLimit) != 0) && (this.Record.DeviceCount > this.DeviceCountValue))
                            this.Origin = this.Origin | LicenseStatus.DeviceCountExceeded;
                    } // End If else
                } // End If ((Usage record) Checks

                // Check the instance limit.
                if ((this.Flags & AssemblyFlags.InstanceLimit) != 0)
                {
                    try
                    {
                        // The same value is passed as both the initial and the maximum count, and
                        // the handle is keyed by LicenseKeyValue. As a result, every instance
                        // using the same key competes for the same slots.
                        this.reportStream = new ReportWriter((int)this.MaxUsersValue, (int)this.MaxUsersValue, LicenseKeyValue);

                        // A timeout of 0 tries to take a slot without blocking. On success the
                        // handle stays open until Dispose2 closes it, so the slot is held for the
                        // life of this object.
                        if (!this.reportStream.WaitOne(0, true))
                        {
                            this.CloseReportStream(false);

                            this.Origin = this.Origin | LicenseStatus.InstanceLimitReached;
                        } // End If
                    }
                    catch (Exception ex)
                    {
                        this.CloseReportStream(false);
                        this.Errors2[(object)LicenseStatus.InstanceLimitReached] = ex;
                        this.Origin = this.Origin | LicenseStatus.InstanceLimitReached;
                    } // End try catch

                } // End If

                // Check if we need to do a timed check timer.
                if ((this.Flags & AssemblyFlags.InitializeTimer) != 0)
                {
                    try
                    {
                        // The value is in minutes and becomes milliseconds; for example, 10 gives
                        // 600000. A period of 0 makes the timer fire only once.
                        this.initializedToken = new TimerHandle((uint)(this.MinVersionValue * 1000 * 60), 0, new System.EventHandler(this.RaiseInitialized));
                    }
                    catch (Exception ex)
                    {
                        this.ReleaseInitializedToken();
                        this.Errors2[(object)LicenseStatus.InitializeFailed] = ex;
                        this.Origin = this.Origin | LicenseStatus.InitializeFailed;
                    }  // End try catch
                } // End If

                if ((this.Flags & AssemblyFlags.ExpiryTimer) != 0)
                {
                    try
                    {
                        // This is the number of whole minutes left. For example, a limit of 60
                        // with 52 elapsed leaves 8, so the first tick comes after 5 minutes and
                        // then every 5. With 57 elapsed it leaves 3, so there is a single tick
                        // after 3 minutes and a period of 0.
                        int remMins = this.MaxVersionValue - this.Record.ElapsedMinutes;

                        // When no time is left, the license is flagged Expired at once and no
                        // timer is created.
                        if (remMins <= 0)
                            this.Origin = this.Origin | LicenseStatus.Expired;
                        else
                        {
                            int dueMins = 5;
                            int mins = 5;

                            // Under the last five minutes, the timer fires once exactly when the
                            // time runs out instead of repeating.
                            if (remMins <= 5)
                            {
                                dueMins = remMins;
                                mins = 0;
                            } // End If

                            this.expiredToken = new TimerHandle((uint)(dueMins * 1000 * 60), (uint)(mins * 1000 * 60), new System.EventHandler(this.CheckExpiry));
                        } // End If else
                    }
                    catch (Exception ex)
                    {
                        this.ReleaseExpiredToken();
                        this.Errors2[(object)LicenseStatus.Expired] = ex;
                        this.Origin = this.Origin | LicenseStatus.Expired;
                    }  // End try catch
                } // End If

                // Check the assembly name.
                if ((this.Flags & AssemblyFlags.CheckAssemblyName) != 0)
                {
                    if (!this.ValidateAssemblyName())
                        this.Origin = this.Origin | LicenseStatus.AssemblyNameInvalid;
                } // End If

                // Check the assembly signature.
                if ((this.Flags & AssemblyFlags.CheckSignedAssembly) != 0)
                {
                    if (!this.ValidateSignedAssembly())
                        this.Origin = this.Origin | LicenseStatus.SignatureInvalid;
                } // End If

                // Check the environment.
                if ((this.Flags & AssemblyFlags.Persistent) != 0)
                {
                    if (EnvironmentCheck.IsRestricted())
                        this.Origin = this.Origin | LicenseStatus.EnvironmentDenied;
                } // End If

                // Run the additional checks.
                if ((this.Flags & AssemblyFlags.CustomChecks) != 0)
                {
                    if (!this.RunChecks())
                        this.Origin = this.Origin | LicenseStatus.ChecksFailed;
                } // End If

                // Check that the issue date is not in the future.
                if ((this.Flags & AssemblyFlags.CheckIssueDate) != 0)
                {
                    // The issue date may lie up to four hours ahead of the local clock, so small
                    // clock and time zone differences pass. For example, a license issued at 10:00
                    // passes from 06:00 onward, and before 06:00 it sets IssueDateInvalid.
                    long timeLimit = this.IssuedAt.AddHours(-4d).ToFileTime();
                    long nowTime = System.DateTime.Now.ToFileTime();

                    if (timeLimit > nowTime)
                        this.Origin = this.Origin | LicenseStatus.IssueDateInvalid;
                } // End If

                if ((Flags & AssemblyFlags.ExtraCheck) != 0)
                {
                    if (!this.PassesExtraCheck())
                        this.Origin = this.Origin | LicenseStatus.ExtraCheckFailed;
                } // End If
		        // This is reached only when no exception was thrown.
		        this.Errors.Refresh();

            }
            catch (Exception ex)
            {
                this.Errors2[(object)LicenseStatus.Error] = ex;
                // Any unexpected exception replaces every flag gathered so far with Error alone.
                // The exception is kept in Errors2.
                this.Origin = LicenseStatus.Error;
            } // End Try Catch

            return this.Origin;
        } // End Method internal LicenseStatus Validate2()

    } // End Class internal AssemblyBlobWriter

} // End Namespace App.Licensing
