/*
 * Keeps one shared license checker that reports whether the program may run, shows the machine
 * code and days left, and opens a registration page. The strings it needs come from StringPool. On
 * first use, StringPool reads an embedded resource, passes it through ResourceDecoder, and then
 * reads length-prefixed UTF-16 strings at byte offsets. ResourceDecoder reads a leading flag byte
 * to decide whether to DES-decrypt the remaining bytes and then whether to inflate them.
 * RegisterLicense and ResetLicense call Reset after changing the key, while ValididateLicenseCode
 * puts the previous key back if the new one fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using RalviNia;
using System.Diagnostics;
using App.Licensing;

namespace WelleDor
{
    //////////////////////////////////////////////////////////////////////////////
    // Security class
    public class Security
    {
        private AssemblyBlobWriter validator;
        private static Security instance;

        /// <summary>
        /// Builds the validator from the application name and the given key, then calls Validate2
        /// straight away, so every instance has run that check before use.
        /// </summary>
        public Security(string validationKey)
        {
            validator = new AssemblyBlobWriter(ProductConstants.ApplicationName, validationKey);
            validator.Validate2();
        }

        public string MachineCode
        {
            // Puts the fingerprint text between pool strings 1 and 4.
            get { return StringPool.GetString(1) + validator.GetMachineFingerprintText() + StringPool.GetString(4); }
        }//MachineCode

        /// <summary>
        /// A status other than Valid returns false before any time checks run. A valid untimed
        /// license returns true at once. A timed license must also not be past its trial or its end
        /// date.
        /// </summary>
        public bool IsLicensed()
        {
            if (validator.Status != LicenseStatus.Valid)
                return false;

            if (!validator.IsTimedLicense())
                return true;
            if (validator.IsTrialExpired())
                return false;
            if (validator.IsPastLicenseEndDate())
                return false;
            return true;
        }

        public bool IsTimedLicense()
        {
            return validator.IsTimedLicense();
        }

        public int DaysRemaining()
        {
            return validator.RemainingCount;
        }

        /// <summary>
        /// Tries the code by setting it on the validator and reading Status. A rejected code puts
        /// the old key back, so the validator is left as it was. A valid code stays set.
        /// </summary>
        public bool ValididateLicenseCode(string licenseCode)
        {
            string licenseCodeOld = validator.LicenseKey;
            validator.LicenseKey = licenseCode;
            LicenseStatus status = validator.Status;
            if (status == LicenseStatus.Valid)
                return true;

            validator.LicenseKey = licenseCodeOld;
            return false;
        }

        public void RegisterLicense(string licenseCode)
        {
            validator.LicenseKey = licenseCode;
            validator.Reset();
        }

        public void ResetLicense()
        {
            validator.LicenseKey = "";
            validator.Reset();
        }

        /// <summary>
        /// Creates the shared instance on first call, with the validation key taken from pool
        /// string 7. Later calls return that same object.
        /// </summary>
        public static Security GetInstance()
        {
            if (instance == null)
            {
                string validationKey = StringPool.GetString(7);
                instance = new Security(validationKey);
            }
            return instance;
        }

        public void ShowRegistrationWebsite()
        {
            // The URL is pool string 377 followed by the URL-encoded machine code. The user's
            // address is appended only when it passes the email check.
            string url = StringPool.GetString(377) + System.Web.HttpUtility.UrlEncode(MachineCode);
            if (LorlaLiaCommon.UsefulFunctions.IsEmailAddress(RalviNia.Settings.UserEmailAddress))
            {
                url += StringPool.GetString(486) + System.Web.HttpUtility.UrlEncode(RalviNia.Settings.UserEmailAddress);
            }

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
        }

    }
}//namespace

namespace App.Licensing
{
    internal class StringPool
    {
        static StringPool()
        {
            if (stringData == null)
            {
                System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
                // The resource name is the assembly's simple name written twice, so an assembly
                // named A looks for resource AA.
                System.IO.Stream strm = assem.GetManifestResourceStream(assem.GetName().Name + assem.GetName().Name);
                stringData = ResourceDecoder.DecryptAndDecompress(strm);
            }
        }

        internal static readonly byte[] stringData;

        /// <summary>
        /// The index is a byte offset into the decoded data, not a string number. The top bits of
        /// the first byte set the prefix width: 0xxxxxxx is a one-byte length of 0 to 127, 10xxxxxx
        /// plus one byte gives 14 bits, and 11xxxxxx plus three bytes gives 30 bits. For example,
        /// bytes 0x81 0x04 give (0x01&lt;&lt;8)|0x04 = 260.
        /// </summary>
        internal static System.String GetString(int index)
        {
            int length = 0;

            if ((stringData[index] & 0x80) == 0)
            {
                length = stringData[index];
                index++;
            }
            else
            {
                if ((stringData[index] & 0x40) == 0)
                {
                    length = (stringData[index] & ~0x80) << 8;
                    length |= stringData[index + 1];
                    index += 2;
                }
                else
                {
                    length = (stringData[index] & ~0xC0) << 24;
                    length |= stringData[index + 1] << 16;
                    length |= stringData[index + 2] << 8;
                    length |= stringData[index + 3];
                    index += 4;
                }
            }//if

            // A zero length returns an empty string without reading any text.
            if (length < 1)
                return string.Empty;

            // Length counts bytes, so each UTF-16 character takes two. Interning lets repeated
            // lookups share one string instance.
            string s = System.Text.Encoding.Unicode.GetString(stringData, index, length);

            return string.Intern(s);
        }//method GetString
    }//class StringPool

    ///////////////////////////////////////////////////////////////////////
    // Loader - Loads a compressed, encrypted embedded resource
    internal class ResourceDecoder
    {
        internal static byte[] DecryptAndDecompress(System.IO.Stream stream)
        {
            // The first stream byte holds flags and the rest is the payload, hence Length - 1. Bit
            // 0x01 marks encrypted data and bit 0x02 marks compressed data.
            byte[] data = new byte[stream.Length - 1];
            byte flags = (byte) stream.ReadByte();
            int bytesRead = stream.Read(data, 0, data.Length);
            if ((flags & 0x01) != 0)
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();

                // retrieve IV
                byte[] IV = new byte[8];
                // An encrypted payload has the IV in bytes 0 to 7, the key in bytes 8 to 15, and
                // ciphertext from byte 16 on.
                System.Buffer.BlockCopy(data, 0, IV, 0, 8);
                des.IV = IV;

                // retrieve Key
                byte[] key = new byte[8];
                System.Buffer.BlockCopy(data, 8, key, 0, 8);

                // check retrieved key
                bool valid = true;
                foreach (byte b in key)
                { if (b == 0) { valid = false; break; } }
                // If any key byte is zero, the assembly's public key token replaces the stored
                // key.
                if (!valid)
                {
                    key = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                }//if

                des.Key = key;

                // Create a decryptor and decrypt the data
                data = des.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
            }//if

            if ((flags & 0x02) != 0)
            {
                // Inflates in 1000-byte chunks into a buffer sized at twice the input. If
                // inflation throws, data keeps its pre-inflate form and is returned unchanged.
                try
                {
                    System.IO.MemoryStream objMemStreamInflate = new System.IO.MemoryStream(data);
                    System.IO.Compression.DeflateStream objDeflateStreamOut = new System.IO.Compression.DeflateStream(objMemStreamInflate, System.IO.Compression.CompressionMode.Decompress);
                    System.IO.MemoryStream objMemStreamInflateOut = new System.IO.MemoryStream((int)objMemStreamInflate.Length * 2);
                    int read;
                    int buffersize = 1000;
                    byte[] writeData = new byte[buffersize];
                    while (true)
                    {
                        read = objDeflateStreamOut.Read(writeData, 0, buffersize);

                        if (read > 0)
                        {
                            objMemStreamInflateOut.Write(writeData, 0, read);
                        }
                        // The loop stops on the first read that returns fewer bytes than the
                        // buffer size.
                        if (read < buffersize)
                        {
                            break;
                        }
                    }//while
                    data = objMemStreamInflateOut.ToArray();
                }
                catch
                {
                    // Something went wrong
                }//try
            }//if
            return data;
        }//method DecryptAndDecompress

    }//class ResourceDecoder
}
