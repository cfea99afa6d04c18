using System;
using System.IO;
using System.Text;

namespace App.Licensing
{
    /// <summary>
    /// The licence key's format checks, the licence state queries and the licence record's reader.
    /// </summary>
    internal partial class AssemblyBlobWriter
    {
        /// <summary>
        /// An empty key (no licence) or one of Base64, Base32 and digit-and-dash characters; any
        /// other character makes the key unusable.
        /// </summary>
        internal static bool IsValidKey(string key)
        {
            if (HttpHelper.IsNullOrEmpty(key))
                return true;
            foreach (char ch in key)
                if (!(char.IsLetterOrDigit(ch) && ch < 128) && "+/=-\r\n ".IndexOf(ch) == -1)
                    return false;
            return true;
        }

        /// <summary>A key to activate must hold something besides separators.</summary>
        internal static bool IsValidKeyFormat(string key)
        {
            return IsValidKey(key) && !HttpHelper.IsNullOrEmpty(key) && key.Trim("-\r\n ".ToCharArray()).Length > 0;
        }

        /// <summary>Drops what was worked out from the previous key, so the next check starts afresh.</summary>
        internal void RefreshState()
        {
            PublicKey = null;
            Errors2.Clear();
        }

        internal bool IsRevoked()
        {
            return (Origin & LicenseStatus.Revoked) != 0;
        }

        /// <summary>The licence's name can be worked out from its record and key.</summary>
        internal bool PassesExtraCheck()
        {
            return !HttpHelper.IsNullOrEmpty(GetFullName());
        }

        /// <summary>A value sent to the licence service: its UTF-8 bytes in Base64.</summary>
        internal static string EncodeValue(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>The reverse of EncodeValue; null when the reply is no such value.</summary>
        internal static string DecodeResponse(string response)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(response));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Keeps a licence that the service handed out where this licence is stored.</summary>
        internal void ApplyLicense()
        {
            Save();
        }

        internal void NotifyLicenseChanged()
        {
            EventHandler handler = changedHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>Timed: the licence has an end date or a number of evaluation days.</summary>
        internal bool IsTimedLicense()
        {
            Validate();
            return (Flags & (AssemblyFlags.HasExpiry | AssemblyFlags.ExpiryLimited)) != 0;
        }

        internal bool IsTrialExpired()
        {
            return IsEvaluation && (DateTime.Now - Expiry).TotalDays > ExpiryDays;
        }

        internal bool IsPastLicenseEndDate()
        {
            return HasLastChecked && DateTime.Now > LastChecked;
        }

        /// <summary>The licence limits uses per day, users or devices.</summary>
        internal bool HasLimits()
        {
            return HasProductId || HasCount || HasDeviceCount;
        }

        /// <summary>
        /// Reads a licence record in the layout that GetNameBlob writes: the flag word, then each
        /// section whose flag is set.
        /// </summary>
        internal void Apply(byte[] record)
        {
            var reader = new BinaryReader(new MemoryStream(record), Encoding.UTF8);
            Flags = (AssemblyFlags)reader.ReadInt32();
            if ((Flags & AssemblyFlags.HasMode) != 0) Mode = (HashAlgorithmKind)reader.ReadInt32();
            if ((Flags & AssemblyFlags.CheckIssueDate) != 0) IssuedAt = DateTime.FromFileTime(reader.ReadInt64());
            if ((Flags & AssemblyFlags.HasExpiry) != 0) ExpiresAt = DateTime.FromFileTime(reader.ReadInt64());
            if ((Flags & AssemblyFlags.HasData) != 0) Checksum = reader.ReadBytes(reader.ReadInt16());
            if ((Flags & AssemblyFlags.ExpiryLimited) != 0) ExpiryDaysValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.ProductLimited) != 0) ProductIdValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.CountLimited) != 0) CountValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.DeviceLimited) != 0) DeviceCountValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.UsersLimited) != 0) MaxUsersValue = reader.ReadByte();
            if ((Flags & AssemblyFlags.MinVersionLimited) != 0) MinVersionValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.MaxVersionLimited) != 0) MaxVersionValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.UserCountLimited) != 0) UserCountValue = reader.ReadInt16();
            if ((Flags & AssemblyFlags.HasText) != 0) Owner = ReadText(reader);
            if ((Flags & AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004) != 0) PublicKey = reader.ReadBytes(HashHelper.ReadSizeField(LicenseBlob) / 8);
            if ((Flags & AssemblyFlags.CheckAssemblyName) != 0)
            {
                Edition = (AssemblyMatchFlags)reader.ReadByte();
                var name = new System.Reflection.AssemblyName();
                if ((Edition & AssemblyMatchFlags.Name) != 0) name.Name = reader.ReadString();
                int[] version = new int[4];
                AssemblyMatchFlags[] parts = { AssemblyMatchFlags.MajorVersion, AssemblyMatchFlags.MinorVersion, AssemblyMatchFlags.BuildNumber, AssemblyMatchFlags.Revision };
                for (int i = 0; i < parts.Length; i++)
                    version[i] = (Edition & parts[i]) != 0 ? reader.ReadInt32() : 0;
                name.Version = new Version(version[0], version[1], version[2], version[3]);
                if ((Edition & AssemblyMatchFlags.PublicKeyToken) != 0) name.SetPublicKeyToken(reader.ReadBytes(8));
                ProviderAssemblyName = name;
            }
            if ((Flags & AssemblyFlags.CustomChecks) != 0) ProductCode = ReadText(reader);
            if ((Flags & AssemblyFlags.HasKey) != 0) Certificate = reader.ReadBytes(reader.ReadByte());
            if ((Flags & AssemblyFlags.HasDuration) != 0) Duration = new TimeSpan(reader.ReadInt64());
            if ((Flags & AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f) != 0) Description = ReadText(reader);
        }

        private static string ReadText(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadUInt16()));
        }
    }
}
