/*
 * Stores and restores a license key string in the store chosen by Scope: a file, a registry value,
 * or an assembly resource that can only be read. Load, Save and Delete share the registry path
 * logic, trying Email first and then the one alternative that GetAlternatePath may derive from it.
 * Setting Scope or ProductKey resets Origin and Status2 and calls Dispose3, which clears any
 * earlier validation outcome. CopyFrom moves the full state of another instance into this one.
 * RunEditor uses it to adopt the license built in an ActivationForm and then saves it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using PromptMode = App.Licensing.EntryMode;

namespace App.Licensing
{
    internal partial class AssemblyBlobWriter
    {
        /// <summary>
        /// Copies in a fixed order. CopyState handles the plain fields first. Then come the key,
        /// the shared cachedRecord and cachedInfo objects, and Origin. TakeOwnership runs last and
        /// moves the stream and tokens, so afterwards source no longer holds them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual void CopyFrom(AssemblyBlobWriter source)
        {
            this.CopyState(source);
            LicenseKeyValue = source.LicenseKeyValue;
            cachedRecord = source.cachedRecord;
            // The record object is shared by reference, so changing its back reference makes it
            // report against this instance, even when reached through source.
            if (cachedRecord != null) cachedRecord.license = this;
            cachedInfo = source.cachedInfo;
            ErrorTracker _local_info = cachedInfo;
            if (_local_info != null)
            {
                _local_info.license = this;
            }
            Origin = source.Origin;
            TakeOwnership(source);
        }

        /// <summary>
        /// Moves rather than shares the report stream and both tokens. Nulling them on source
        /// leaves exactly one instance holding each.
        /// </summary>
        private void TakeOwnership(AssemblyBlobWriter source)
        {
            reportStream = source.reportStream;
            source.reportStream = null;
            initializedToken = source.initializedToken;
            source.initializedToken = null;
            expiredToken = source.expiredToken;
            source.expiredToken = null;
        }

        /// <summary>
        /// Copies the descriptive license fields. Certificate goes through HttpHelper.CopyBytes,
        /// and the assembly name is cloned, so later edits to one of those two members do not show
        /// up in the other instance. It finishes with Dispose2(true).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyState(AssemblyBlobWriter source)
        {
            Flags = source.Flags;
            Mode = source.Mode;
            Certificate = HttpHelper.CopyBytes(source.Certificate);
            IssuedAt = source.IssuedAt;
            ExpiresAt = source.ExpiresAt;
            Checksum = source.Checksum;
            ExpiryDaysValue = source.ExpiryDaysValue;
            Owner = source.Owner;
            PublicKey = source.PublicKey;
            ProductIdValue = source.ProductIdValue;
            CountValue = source.CountValue;
            DeviceCountValue = source.DeviceCountValue;
            MaxUsersValue = source.MaxUsersValue;
            MinVersionValue = source.MinVersionValue;
            MaxVersionValue = source.MaxVersionValue;
            UserCountValue = source.UserCountValue;
            ProductCode = source.ProductCode;
            Duration = source.Duration;
            if (source.ProviderAssemblyName != null)
            {
                // AssemblyName.Clone returns object, hence the cast. A null source name stays null
                // rather than being cloned.
                ProviderAssemblyName = source.ProviderAssemblyName.Clone() as AssemblyName;
            }
            else
            {
                ProviderAssemblyName = null;
            }
            Dispose2(true);
        }

        /// <summary>
        /// Selects which store Load, Save and Delete act on.
        /// </summary>
        public ProductConstants Scope
        {
            get
            {
                return CurrentScope;
            }
            set
            {
                CurrentScope = value;
                Origin = LicenseStatus.None;
                Status2 = SettingState.Unknown;
                Dispose3();
            }
        }

        /// <summary>
        /// Returns true only when a key was actually read. The scope checks are separate ifs, but
        /// CurrentScope holds one value, so at most one branch runs. Any exception escaping a
        /// branch is swallowed and the current retRes is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Load()
        {
            bool retRes = false;

            try
            {
                if (CurrentScope == ProductConstants.Disk)
                {
                    // Name falls back to a path beside the executable when nothing was set. The
                    // whole file becomes the key after HttpHelper.StripExcludedChars.
                    using (StreamReader inputReader = File.OpenText(Name))
                    {
                        LicenseKey = HttpHelper.StripExcludedChars(inputReader.ReadToEnd());
                        retRes = true;
                    }
                }

                if (CurrentScope == ProductConstants.Registry)
                {
                    RegistryKey rk = null;
                    string rv = null;
                    // Each candidate path is tried until a value is read or GetAlternatePath
                    // returns null. Errors for one path are swallowed, so the alternative is still
                    // tried.
                    for (string s = Email; s != null; s = GetAlternatePath(s))
                    {
                        try
                        {
                            if (OpenRegistryValue(ref rk, ref rv, s, false))
                            {
                                // The opened subkey is disposed after every attempt, whether or
                                // not a value was found.
                                using (rk)
                                {
                                    Object o = rk.GetValue(rv);
                                    if (o != null)
                                    {
                                        byte[] j;
                                        // Binary values are decoded as UTF-8, matching the bytes
                                        // Save writes. Values of any type other than byte[] or
                                        // string leave retRes false, so the next path is tried.
                                        if (o is byte[])
                                        {
                                            j = (byte[]) o;
                                            LicenseKey = HttpHelper.StripExcludedChars(Encoding.UTF8.GetString(j, 0, j.Length));
                                            retRes = true;
                                        }
                                        else if (o is string)
                                        {
                                            LicenseKey = HttpHelper.StripExcludedChars((string)o);
                                            retRes = true;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        if (retRes)
                            break;
                    }
                }

                if (CurrentScope == ProductConstants.Resource)
                {
                    string path = Vendor;
                    // Called before ProviderAssembly is read by either resource branch.
                    CaptureCallerAssembly();
                    // Without a comma, Vendor is a manifest resource name whose text is read as
                    // ASCII. With a comma, for example "Res.Strings,Key", the text before the
                    // comma, minus a pooled substring, becomes the ResourceManager base name and
                    // the text after it, "Key", becomes the resource key.
                    int commaIndex = path.IndexOf(',');
                    if (commaIndex == -1)
                    {
                        Stream manifestResourceStream = ProviderAssembly.GetManifestResourceStream(path);
                        if (manifestResourceStream != null)
                        {
                            // Unlike the file and registry branches, this text is not passed
                            // through StripExcludedChars.
                            StreamReader sr = new StreamReader(manifestResourceStream, Encoding.ASCII);

                            LicenseKey = sr.ReadToEnd();
                            sr.Close();
                            manifestResourceStream.Close();
                            retRes = true;
                        }
                    }
                    else
                    {
                        string resource = path.Substring(0, commaIndex);
                        resource = resource.Replace(StringPool.GetString(2566), "");
                        string resourceKey = path.Substring(commaIndex + 1);
                        System.Resources.ResourceManager resMan = new System.Resources.ResourceManager(resource, ProviderAssembly);
                        LicenseKey = resMan.GetObject(resourceKey) as string;
                        resMan.ReleaseAllResources();

                        retRes = true;
                    }
                }
            }
            catch
            {
            }

            return retRes;
        }

        /// <summary>
        /// Returns the path with one pooled prefix swapped for another, or null when the path lacks
        /// that prefix, which ends the callers' loops.
        /// </summary>
        private string GetAlternatePath(string s)
        {
            if (s.StartsWith(StringPool.GetString(2587)))
            {
                return s.Replace(StringPool.GetString(2587), StringPool.GetString(2608));
            }
            return null;
        }

        /// <summary>
        /// Writes the raw LicenseKeyValue field. The Resource scope throws, and the outer catch
        /// turns that into a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Save()
        {
            bool retRes = false;
            try
            {
                if (CurrentScope == ProductConstants.Disk)
                {
                    // File.CreateText replaces any existing file at Name.
                    using (StreamWriter inputReader = File.CreateText(Name))
                    {
                        inputReader.Write(LicenseKeyValue);
                        retRes = true;
                    }
                }

                if (CurrentScope == ProductConstants.Registry)
                {
                    RegistryKey rk = null;
                    string rv = null;
                    for (string s = Email; s != null; s = GetAlternatePath(s))
                    {
                        try
                        {
                            // write is true, so missing subkeys are created rather than treated as
                            // absent.
                            if (OpenRegistryValue(ref rk, ref rv, s, true))
                            {
                                using (rk)
                                {
                                    // Stored as binary UTF-8, which the byte[] branch of Load
                                    // reads back.
                                    byte[] j = Encoding.UTF8.GetBytes(LicenseKeyValue);
                                    rk.SetValue(rv, j);
                                    retRes = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                        if (retRes)
                            break;
                    }
                }

                if (CurrentScope == ProductConstants.Resource)
                {
                    throw new InvalidOperationException(StringPool.GetString(2663));
                }
            }
            catch
            {
            }
            return retRes;
        }

        /// <summary>
        /// The Disk branch reports true only when the file existed and was removed. The Resource
        /// scope has no branch here and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Delete()
        {
            bool retRes = false;
            try
            {
                if (CurrentScope == ProductConstants.Disk)
                {
                    try
                    {
                        if (File.Exists(Name))
                        {
                            File.Delete(Name);
                            retRes = true;
                        }
                    }
                    catch
                    {
                    }
                }

                if (CurrentScope == ProductConstants.Registry)
                {
                    RegistryKey rk = null;
                    string rv = null;
                    for (string s = Email; s != null; s = GetAlternatePath(s))
                    {
                        try
                        {
                            // Opening in write mode uses CreateSubKey, so the key path may be
                            // created even though only a value is being removed.
                            if (OpenRegistryValue(ref rk, ref rv, s, true))
                            {
                                using (rk)
                                {
                                    // Passing false means a missing value does not throw, so
                                    // success is reported whenever the key opened.
                                    rk.DeleteValue(rv, false);
                                    retRes = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                        if (retRes)
                            break;
                    }
                }
            }
            catch
            {
            }

            return retRes;
        }

        /// <summary>
        /// Builds the executable's folder plus its file name without extension plus a pooled
        /// suffix. For a program at C:\Apps\Tool.exe the result is C:\Apps\Tool followed by that
        /// suffix. Returns an empty string if anything throws.
        /// </summary>
        private string DefaultFilePath()
        {
            try
            {
                string path = Application.ExecutablePath;
                string fileName = Path.GetFileNameWithoutExtension(path);
                path = Path.GetDirectoryName(path);
                path = Path.Combine(path, fileName + StringPool.GetString(2776));
                return path;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Wraps the HttpHelper.ToGuidString form of KeyText between a pooled prefix and suffix.
        /// Returns an empty string on failure.
        /// </summary>
        private string DefaultRegistryPath()
        {
            try
            {
                string patternString = HttpHelper.ToGuidString(KeyText);
                patternString = StringPool.GetString(2793) + patternString + StringPool.GetString(2816);
                return patternString;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Backed by Publisher. When that is empty on a read, it is filled with DefaultFilePath and
        /// stored, so later reads return the same path.
        /// </summary>
        public string Name
        {
            get
            {
                if ((string.IsNullOrEmpty(Publisher)) || (Publisher.Length == 0))
                {
                    Publisher = DefaultFilePath();
                }
                return Publisher;
            }
            set
            {
                Publisher = value;
            }
        }

        /// <summary>
        /// Exposes Vendor, the resource spec that Load parses in Resource scope.
        /// </summary>
        public string Company
        {
            get { return Vendor; }
            set { Vendor = value; }
        }

        /// <summary>
        /// Parses a path of the form hive-prefix, subkey path, then an optional '@' and value name.
        /// The text after the last '@' becomes item; without '@' item is the empty string, the
        /// key's default value. A path with no backslash, an unknown hive prefix or any exception
        /// gives false.
        /// </summary>
        private bool OpenRegistryValue(ref RegistryKey registryKey, ref string item, string fullPath, bool write)
        {
            try
            {
                int itemSepIndex = fullPath.LastIndexOf('\\');

                if (itemSepIndex == -1)
                {
                    return false;
                }

                int lastIndex = fullPath.LastIndexOf('@');
                if (lastIndex == -1)
                {
                    item = string.Empty;
                }
                else
                {
                    item = fullPath.Substring(lastIndex + 1);
                    fullPath = fullPath.Substring(0, lastIndex);
                }

                // Each branch drops a fixed count of leading characters, five here and four for
                // Users, so each pooled prefix must be exactly that long.
                if (fullPath.StartsWith(StringPool.GetString(2847)))
                {
                    registryKey = Registry.LocalMachine;
                    fullPath = fullPath.Substring(5);
                }
                else if (fullPath.StartsWith(StringPool.GetString(2856)))
                {
                    registryKey = Registry.ClassesRoot;
                    fullPath = fullPath.Substring(5);
                }

                else if (fullPath.StartsWith(StringPool.GetString(2865)))
                {
                    registryKey = Registry.CurrentUser;
                    fullPath = fullPath.Substring(5);
                }

                else if (fullPath.StartsWith(StringPool.GetString(2874)))
                {
                    registryKey = Registry.Users;
                    fullPath = fullPath.Substring(4);
                }
                else
                    return false;
                // Reading opens the key read-only. Writing creates any missing part of the path.
                if (write)
                {
                    registryKey = registryKey.CreateSubKey(fullPath);
                }
                else
                {
                    registryKey = registryKey.OpenSubKey(fullPath, false);
                }
                // OpenSubKey returns null for a missing key, which makes the caller skip the
                // value.
                return (registryKey != null);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Backed by Version. When empty, it takes DefaultRegistryPath, which is derived from
        /// KeyText. Once stored, that default stays fixed even if ProductKey later changes.
        /// </summary>
        public string Email
        {
            get
            {
                if ((string.IsNullOrEmpty(Version)) || (Version.Length == 0))
                {
                    Version = DefaultRegistryPath();
                }
                return Version;
            }
            set
            {
                Version = value;
            }
        }

        /// <summary>
        /// Rejects values HttpHelper.IsNullOrEmpty reports empty by throwing ArgumentException. The
        /// status reset happens before decoding, so even an undecodable key clears the previous
        /// validation.
        /// </summary>
        public string ProductKey
        {
            get
            {
                return KeyText;
            }
            set
            {
                if (HttpHelper.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(StringPool.GetString(2881));
                }
                Origin = LicenseStatus.None;
                Status2 = SettingState.Unknown;
                Dispose3();
                try
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    // A key that decodes to bytes updates both LicenseBlob and KeyText. Invalid
                    // base64 lands in the catch, which nulls LicenseBlob but keeps the old
                    // KeyText.
                    byte[] blob = Convert.FromBase64String(value);
                    if (!HttpHelper.IsNullOrEmpty(blob))
                    {
                        LicenseBlob = blob;
                        KeyText = value;
                    }
                }
                catch
                {
                    LicenseBlob = null;
                }
            }
        }

        /// <summary>
        /// Shorthand for the three-argument overload with PromptMode.Local.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Edit(string userName, string websiteUrl)
        {
            return Edit(userName, websiteUrl, PromptMode.Local);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Edit(string userName, string websiteUrl, PromptMode entryMode)
        {
            // The form is bound to this instance. RunEditor later reads the license the form
            // produced through form.license.
            ActivationForm form = new ActivationForm(this);
            form.UserName = userName;
            form.WebsiteUrl = websiteUrl;
            form.Mode = entryMode;
            return RunEditor(form);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public virtual bool Edit(ActivationForm form)
        {
            return RunEditor(form);
        }

        /// <summary>
        /// In Auto mode the dialog is skipped, returning true, when no update is required and the
        /// form is not a trial with a LastChecked value. Otherwise status is refreshed and the
        /// dialog is shown modally. A non-cancelled result is accepted only if the form's license
        /// is not locked and, for a trial, not past LastChecked.
        /// </summary>
        internal bool RunEditor(ActivationForm form)
        {
            if (form.Mode == PromptMode.Auto && !RequiresUpdate())
            {
                bool pending = form.isTrialLicense ? HasLastChecked : false;
                if (!pending)
                {
                    return true;
                }
            }

            RefreshStatus();

            form.ShowDialog();

            if (form.DialogResult != DialogResult.Cancel)
            {
                if (!form.license.IsLocked2())
                {
                    // Example: for a trial whose LastChecked was yesterday, DateTime.Now is later,
                    // so expired is true and the method falls through to the rejection path.
                    bool expired = form.isTrialLicense && form.license.HasLastChecked && (DateTime.Now > form.license.LastChecked);
                    if (!expired)
                    {
                        // The license is copied in only when the key text changed. CopyFrom also
                        // moves the stream and tokens out of form.license. The result of Save does
                        // not affect the value returned.
                        if (LicenseKey != form.license.LicenseKey)
                        {
                            CopyFrom(form.license);
                            Save();
                        }
                        return true;
                    }
                }
            }
            // Record.NotifyRejected is called only when this instance is not locked.
            if (!IsLocked2())
            {
                Record.NotifyRejected();
            }
            return false;
        }

        /// <summary>
        /// Validate runs first so that Status2 is current. A license still needs updating when it
        /// is not Valid or when it carries the MachineRegistered flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool RequiresUpdate()
        {
            Validate();
            if (Status2 != SettingState.Valid)
            {
                return true;
            }
            return ((Flags & AssemblyFlags.MachineRegistered) != 0);
        }

        /// <summary>
        /// Counts as locked when Status is any nonzero value or when Origin has the Locked bit set.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsLocked2()
        {
            if (Status != 0)
            {
                return true;
            }
            return ((Origin & LicenseStatus.Locked) != 0);
        }
    }
}
