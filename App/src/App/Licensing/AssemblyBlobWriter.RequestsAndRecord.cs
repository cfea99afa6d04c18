/*
 * Posts form data to a server and builds a binary licensing record whose layout is driven by the
 * bit word in Flags. SendPost joins a relative path onto the base address in NotesValue, sends
 * name/value pairs as an ASCII body and reduces the XML reply to its root element's text.
 * GetNameBlob reserves space for and writes a field only when that field's bit in Flags is set, so
 * setters such as DisplayName and TargetAssembly change the field and its bit together. All
 * setters except LoadedAssembly's throw unless IsLocked is true, and those properties' getters
 * call Validate first. GetFullName adjusts Flags, serializes through GetNameBlob, combines the
 * result with PublicKey and then restores Flags.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Licensing
{
	internal partial class AssemblyBlobWriter
    {
        /// <summary>
        /// Sends a synchronous POST and returns the server's answer as plain text: the reply body
        /// if it is empty, otherwise the inner text of its XML root element. names and values are
        /// passed to HttpHelper.FormatPairs, which builds the request body.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string SendPost(string relativeUrl, string[] names, string[] values)
        {
            // A base address is required; a null or empty NotesValue fails here before any request
            // object is created.
            if (NotesValue == null || NotesValue.Length == 0)
                throw new InvalidOperationException(StringPool.GetString(2321));

            string url = HttpHelper.JoinWithSeparator(NotesValue, relativeUrl);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            // Shared request settings are applied first, so the method and content type assigned
            // after them are the ones in effect.
            ConfigureRequest(request);
            request.Method = StringPool.GetString(2457);
            request.ContentType = StringPool.GetString(2466);

            string body = HttpHelper.FormatPairs(names, values);
            // Encoding.ASCII turns any non-ASCII character into '?', so the pairs must already be
            // in ASCII form; ContentLength is taken from this byte array, not from the string, so
            // the two always agree.
            byte[] bodyBytes = System.Text.Encoding.ASCII.GetBytes(body);
            request.ContentLength = bodyBytes.Length;
            
            // With an empty body the request stream is never opened and the request goes out with
            // ContentLength 0.
            if (bodyBytes.Length > 0)
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bodyBytes, 0, bodyBytes.Length);
                requestStream.Close();
            }

            WebResponse response = request.GetResponse();
            StreamReader reader = new StreamReader(response.GetResponseStream());

            string answer = reader.ReadToEnd();
            // An empty reply skips parsing and is returned as an empty string.
            if (answer.Length > 0)
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, the parser fetches no external DTDs or entities referenced
                    // by the reply.
                    document.XmlResolver = null;
                    document.LoadXml(answer);
                    answer = document.DocumentElement.InnerText;
                }
                catch
                {
                    // Any failure in the block, including malformed XML or a missing root element,
                    // is replaced by this general exception with a pooled message; the original
                    // exception is not kept.
                    throw new Exception(StringPool.GetString(2533));
                }
            }

            return answer;
        }

        /// <summary>
        /// Reflects one flag bit; when it is set and no description flag is set, GetNameBlob
        /// derives PublicKey if needed and appends it to the record.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                Validate();

                return (Flags & AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004) != 0;
            }
            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                if (value)
                    Flags |= AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004;
                else
                    Flags &= ~AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004;
            }
        }

        /// <summary>
        /// Setting a non-empty value also sets the description flag, so GetFullName then returns
        /// this text directly and GetNameBlob appends it; a null or empty value clears the flag.
        /// </summary>
        public string DisplayName
        {
            get
            {
                Validate();

                return Description;
            }
            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                Description = value;
                if (Description != null && Description.Length > 0)
                    Flags |= AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f;
                else
                    Flags &= ~AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f;
            }
        }

        /// <summary>
        /// Produces a text name from the serialized record plus PublicKey, or returns Description
        /// when the description flag is set. Without a PublicKey, or when anything in the try block
        /// throws, the result is string.Empty, and Flags is restored in every case.
        /// </summary>
        public String GetFullName()
        {
            // The value returned by Validate is not used further in this method.
            bool isValid = Validate();

            if ((Flags & AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f) != 0)
                return Description;
            
            // Flags is changed in place below because GetNameBlob reads it, so the original word
            // is saved and put back in the finally block.
            var savedFlags = Flags;
            try
            {
                if (PublicKey != null)
                {
                    // The bit word written into the record therefore differs from the stored one:
                    // one bit is cleared and another set only for the length of this call.
                    Flags &= ~AssemblyFlags.c9a380aa80a09976d085a2278c6f11f83;
                    Flags |= AssemblyFlags.ce0d1618b0ea91c29eadd9f7f8fb727a8;
                    
                    byte[] blob = GetNameBlob();
                    // The first four bytes of the blob are set to the Flags word as it stands
                    // after the two adjustments above.
                    Byte[] flagBytes = BitConverter.GetBytes((Int32)Flags);
                    flagBytes.CopyTo(blob, 0);

                    // The output format depends on the size field read from LicenseBlob: a value
                    // of 64 selects ConcatToSafeString, and any other value selects base64.
                    if (HashHelper.ReadSizeField(LicenseBlob) == 64)
                        return HashHelper.ConcatToSafeString(blob, PublicKey);
                    else
                        return HashHelper.ConcatToBase64(blob, PublicKey);
                }
            }
            catch
            {
            }
            finally
            {
                Flags = savedFlags;
            }

            return string.Empty;
        }

        /// <summary>
        /// Serializes the record in two passes: the first adds up the byte count of every field
        /// whose flag is set, the second copies those fields into an array of exactly that size.
        /// Each field size added in the first pass must match the bytes written in the second pass,
        /// or the copies fail or leave bytes unwritten. For example, a record with only the Mode,
        /// IssuedAt and ExpiresAt flags set is 4 + 4 + 8 + 8 = 24 bytes.
        /// </summary>
        internal byte[] GetNameBlob()
        {
            byte[] ownerBytes = null;

            // The first four bytes always hold the Flags word itself.
            int size = 4;

            if ((Flags & AssemblyFlags.c0bf87a548ed757b6a2a7d0b0b5688658) != 0)
            {
                Flags |= AssemblyFlags.c0bf87a548ed757b6a2a7d0b0b5688658;
                size += sizeof(Int32);
            }

            // PublicKey is appended only when this flag is set and no description flag is set.
            if ((Flags & AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004) != 0 && (Flags & AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f) == 0)
            {
                // To derive a missing key, the method calls itself with this flag cleared, so the
                // inner call does not take this branch again and does not recurse further.
                var savedFlags = Flags;
                Flags &= ~AssemblyFlags.c917e62e57bcac6f2bf9fa3b92531eafd;
                Flags &= ~AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004;
                Flags |= AssemblyFlags.ce0d1618b0ea91c29eadd9f7f8fb727a8;
                if (PublicKey == null)
                    PublicKey = HashHelper.DeriveKey(LicenseBlob, GetNameBlob());

                // The saved word is restored with this flag forced on, undoing the temporary
                // changes made for the inner call.
                Flags = savedFlags | AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004;

                size += PublicKey.Length;
            }

            if ((Flags & AssemblyFlags.c5a84dc61cc0190b34de152dc744c6f0f) != 0)
            {
                Flags |= AssemblyFlags.c5a84dc61cc0190b34de152dc744c6f0f;
                size += sizeof(Int64);
            }

            if ((Flags & AssemblyFlags.cb8f13dec1bf343df237392bb5891e0cd) != 0)
            {
                Flags |= AssemblyFlags.cb8f13dec1bf343df237392bb5891e0cd;
                size += sizeof(Int64);
            }

            if ((Flags & AssemblyFlags.ccce93b34b3a4b43f5f33e19936d972c5) != 0)
            {
                Flags |= AssemblyFlags.ccce93b34b3a4b43f5f33e19936d972c5;
                // Checksum is stored with a two-byte length prefix followed by its bytes.
                size += Checksum.Length + sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.c7110f1b9bfe7dd65804655835a4259c6) != 0)
            {
                Flags |= AssemblyFlags.c7110f1b9bfe7dd65804655835a4259c6;
                
                // Owner is stored as a UInt16 byte count followed by its UTF-8 bytes; for example
                // "abc" takes 2 + 3 = 5 bytes.
                byte[] ownerText = System.Text.Encoding.UTF8.GetBytes(Owner);
                Byte[] ownerLength = BitConverter.GetBytes((UInt16)ownerText.Length);
                ownerBytes = new byte[ownerText.Length + sizeof(Int16)];
                ownerLength.CopyTo(ownerBytes, 0);
                ownerText.CopyTo(ownerBytes, 2);
                size += ownerBytes.Length;
            }

            if ((Flags & AssemblyFlags.c375069c0507e6285726622585b318fef) != 0)
            {
                Flags |= AssemblyFlags.c375069c0507e6285726622585b318fef;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.c2172bdbcc5787f7424bceee2a7b31c52) != 0)
            {
                Flags |= AssemblyFlags.c2172bdbcc5787f7424bceee2a7b31c52;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.cf04660e6c45caed8e4a7c259f94d0e09) != 0)
            {
                Flags |= AssemblyFlags.cf04660e6c45caed8e4a7c259f94d0e09;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.cb1f644037a11ad4da26f3e36fb70e374) != 0)
            {
                Flags |= AssemblyFlags.cb1f644037a11ad4da26f3e36fb70e374;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.c0b74c236d5cafae5198fe05e9dec5a7a) != 0)
            {
                Flags |= AssemblyFlags.c0b74c236d5cafae5198fe05e9dec5a7a;
                size += sizeof(Byte);
            }

            if ((Flags & AssemblyFlags.ca7964b4f648674fb53c119a0ed9faea2) != 0)
            {
                Flags |= AssemblyFlags.ca7964b4f648674fb53c119a0ed9faea2;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.ced3f327f038474605972c67092637c29) != 0)
            {
                Flags |= AssemblyFlags.ced3f327f038474605972c67092637c29;
                size += sizeof(Int16);
            }

            if ((Flags & AssemblyFlags.c4fbcce0c6c8f7240350c5b155b0dddee) != 0)
            {
                Flags |= AssemblyFlags.c4fbcce0c6c8f7240350c5b155b0dddee;
                size += sizeof(Int16);
            }

            byte[] assemblyBytes = null;
            if ((Flags & AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214) != 0)
            {
                Flags |= AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214;
                // Edition starts from a fixed base bit, and each part of ProviderAssemblyName that
                // is present adds one bit; the bits then decide which parts are written after the
                // Edition byte.
                Edition = AssemblyMatchFlags.ce055ce85c231581864859d19ce3fbbb2;
                if (ProviderAssemblyName != null)
                {
                    if (!HttpHelper.IsNullOrEmpty(ProviderAssemblyName.Name))
                        Edition |= AssemblyMatchFlags.c1e2d053405e95a0892a9bf1fdfeabe15;
                    // Version components that are not defined are -1, so only components from 0 up
                    // to, but not including, Int32.MaxValue are marked for writing.
                    if (ProviderAssemblyName.Version.Major < Int32.MaxValue)
                    {
                        if (ProviderAssemblyName.Version.Major >= 0)
                            Edition |= AssemblyMatchFlags.cfcbc7043d5b3f042d23da95b5072d0e0;
                    }
                    if (ProviderAssemblyName.Version.Minor < Int32.MaxValue)
                    {
                        if (ProviderAssemblyName.Version.Minor >= 0)
                            Edition |= AssemblyMatchFlags.ca810b9a1f9eaf9118741859029a823fc;
                    }
                    if (ProviderAssemblyName.Version.Build < Int32.MaxValue)
                    {
                        if (ProviderAssemblyName.Version.Build >= 0)
                            Edition |= AssemblyMatchFlags.c0a0d74e491d6c97e10808c84489217ec;
                    }
                    if (ProviderAssemblyName.Version.Revision < Int32.MaxValue)
                    {
                        if (ProviderAssemblyName.Version.Revision >= 0)
                            Edition |= AssemblyMatchFlags.cb594b27c7456d4b0c5022b469ab661bb;
                    }

                    if (!HttpHelper.IsNullOrEmpty(ProviderAssemblyName.GetPublicKeyToken()))
                        Edition |= AssemblyMatchFlags.cc264312979d960a8306d0f86771e29d1;
                }

                // The assembly part is written ahead of time into a MemoryStream, because its
                // length is needed in the size total before the final array is allocated.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.UTF8);
                // Each BinaryWriter string is written with its own length prefix, and each version
                // component as a four-byte integer.
                writer.Write((byte)Edition);
                if ((Edition & AssemblyMatchFlags.c1e2d053405e95a0892a9bf1fdfeabe15) != 0)
                    writer.Write(ProviderAssemblyName.Name);
                if ((Edition & AssemblyMatchFlags.cfcbc7043d5b3f042d23da95b5072d0e0) != 0)
                    writer.Write(ProviderAssemblyName.Version.Major);
                if ((Edition & AssemblyMatchFlags.ca810b9a1f9eaf9118741859029a823fc) != 0)
                    writer.Write(ProviderAssemblyName.Version.Minor);
                if ((Edition & AssemblyMatchFlags.c0a0d74e491d6c97e10808c84489217ec) != 0)
                    writer.Write(ProviderAssemblyName.Version.Build);
                if ((Edition & AssemblyMatchFlags.cb594b27c7456d4b0c5022b469ab661bb) != 0)
                    writer.Write(ProviderAssemblyName.Version.Revision);
                if ((Edition & AssemblyMatchFlags.cc264312979d960a8306d0f86771e29d1) != 0)
                {
                    byte[] token = ProviderAssemblyName.GetPublicKeyToken();
                    if (token == null)
                        token = new byte[0];
                    // The token bytes are written raw, with no length prefix of their own.
                    writer.Write(token);
                }
                
                assemblyBytes = stream.ToArray();
                size += assemblyBytes.Length;
                // The bytes were already copied out by ToArray, so closing the writer afterwards
                // does not affect them.
                writer.Close();
            }

            byte[] productCodeBytes = null;
            if ((Flags & AssemblyFlags.c20ca9d93ae8be81182d17ccd8519ca99) != 0)
            {
                Flags |= AssemblyFlags.c20ca9d93ae8be81182d17ccd8519ca99;
                
                // ProductCode uses the same UInt16-length-plus-UTF-8 layout as Owner.
                byte[] codeText = System.Text.Encoding.UTF8.GetBytes(ProductCode);
                Byte[] codeLength = BitConverter.GetBytes((UInt16)codeText.Length);
                productCodeBytes = new byte[codeText.Length + sizeof(Int16)];
                codeLength.CopyTo(productCodeBytes, 0);
                codeText.CopyTo(productCodeBytes, 2);
                size += productCodeBytes.Length;
            }

            if ((Flags & AssemblyFlags.c18abe27037bc7d4d207199ec01598eac) != 0)
            {
                Flags |= AssemblyFlags.c18abe27037bc7d4d207199ec01598eac;
                // Certificate gets a one-byte length prefix, so the prefix holds only the low
                // eight bits of its length.
                size += Certificate.Length + sizeof(Byte);
            }

            if ((Flags & AssemblyFlags.c7c6b9947a1ddcf97820152e3faf5c34f) != 0)
            {
                Flags |= AssemblyFlags.c7c6b9947a1ddcf97820152e3faf5c34f;
                size += sizeof(Int64);
            }

            byte[] descriptionBytes = null;
            if ((Flags & AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f) != 0)
            {
                Flags |= AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f;
                
                byte[] descriptionText = System.Text.Encoding.UTF8.GetBytes(Description);
                Byte[] descriptionLength = BitConverter.GetBytes((UInt16)descriptionText.Length);
                descriptionBytes = new byte[descriptionText.Length + sizeof(Int16)];
                descriptionLength.CopyTo(descriptionBytes, 0);
                descriptionText.CopyTo(descriptionBytes, 2);
                size += descriptionBytes.Length;
            }
            
            // The second pass writes fields in a fixed order that any reader of the record must
            // follow, with offset tracking the next free byte.
            byte[] blob = new byte[size];
            int offset = 0;

            // BitConverter writes in the machine's byte order, which is little-endian on common
            // hardware.
            Byte[] buffer = BitConverter.GetBytes((Int32)Flags);
            buffer.CopyTo(blob, offset);
            offset += sizeof(Int32);
            if ((Flags & AssemblyFlags.c0bf87a548ed757b6a2a7d0b0b5688658) != 0)
            {
                buffer = BitConverter.GetBytes((Int32)Mode);
                buffer.CopyTo(blob, offset);
                offset += 4;
            }
            if ((Flags & AssemblyFlags.c5a84dc61cc0190b34de152dc744c6f0f) != 0)
            {
                // Dates are stored as Windows file times (100-nanosecond intervals since 1601,
                // UTC), so ToFileTime throws for earlier dates.
                buffer = BitConverter.GetBytes(IssuedAt.ToFileTime());
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int64);
            }
            if ((Flags & AssemblyFlags.cb8f13dec1bf343df237392bb5891e0cd) != 0)
            {
                buffer = BitConverter.GetBytes(ExpiresAt.ToFileTime());
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int64);
            }
            if ((Flags & AssemblyFlags.ccce93b34b3a4b43f5f33e19936d972c5) != 0)
            {
                buffer = BitConverter.GetBytes((Int16)Checksum.Length);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
                Checksum.CopyTo(blob, offset);
                offset += Checksum.Length;
            }
            if ((Flags & AssemblyFlags.c375069c0507e6285726622585b318fef) != 0)
            {
                buffer = BitConverter.GetBytes(ExpiryDaysValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.cf04660e6c45caed8e4a7c259f94d0e09) != 0)
            {
                buffer = BitConverter.GetBytes(ProductIdValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.c2172bdbcc5787f7424bceee2a7b31c52) != 0)
            {
                buffer = BitConverter.GetBytes(CountValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.cb1f644037a11ad4da26f3e36fb70e374) != 0)
            {
                buffer = BitConverter.GetBytes(DeviceCountValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.c0b74c236d5cafae5198fe05e9dec5a7a) != 0)
            {
                // Only the low byte of MaxUsersValue is stored.
                blob[offset] = (byte)MaxUsersValue;
                offset += sizeof(Byte);
            }
            if ((Flags & AssemblyFlags.ca7964b4f648674fb53c119a0ed9faea2) != 0)
            {
                buffer = BitConverter.GetBytes(MinVersionValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.ced3f327f038474605972c67092637c29) != 0)
            {
                buffer = BitConverter.GetBytes(MaxVersionValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.c4fbcce0c6c8f7240350c5b155b0dddee) != 0)
            {
                buffer = BitConverter.GetBytes(UserCountValue);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int16);
            }
            if ((Flags & AssemblyFlags.c7110f1b9bfe7dd65804655835a4259c6) != 0)
            {
                ownerBytes.CopyTo(blob, offset);
                offset += ownerBytes.Length;
            }
            // A null or empty PublicKey writes nothing here.
            if ((Flags & AssemblyFlags.c36f36d044d0db1103f4dca769a8c1004) != 0 && PublicKey != null)
            {
                if (PublicKey.Length > 0)
                {
                    PublicKey.CopyTo(blob, offset);
                    offset += PublicKey.Length;
                }
            }
            if ((Flags & AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214) != 0)
            {
                assemblyBytes.CopyTo(blob, offset);
                offset += assemblyBytes.Length;
            }
            if ((Flags & AssemblyFlags.c20ca9d93ae8be81182d17ccd8519ca99) != 0)
            {
                productCodeBytes.CopyTo(blob, offset);
                offset += productCodeBytes.Length;
            }
            if ((Flags & AssemblyFlags.c18abe27037bc7d4d207199ec01598eac) != 0)
            {
                // The one-byte length prefix is written first, then the certificate bytes.
                blob[offset] = (byte)Certificate.Length;
                offset += sizeof(Byte);
                Certificate.CopyTo(blob, offset);
                offset += Certificate.Length;
            }
            if ((Flags & AssemblyFlags.c7c6b9947a1ddcf97820152e3faf5c34f) != 0)
            {
                // Duration is stored as its tick count, eight bytes.
                buffer = BitConverter.GetBytes(Duration.Ticks);
                buffer.CopyTo(blob, offset);
                offset += sizeof(Int64);
            }
            if ((Flags & AssemblyFlags.c6615455f421a1ca83dff73b48d50c13f) != 0)
            {
                descriptionBytes.CopyTo(blob, offset);
                offset += descriptionBytes.Length;
            }
            
            return blob;
        }

        /// <summary>
        /// Setting a non-null AssemblyName sets the flag that makes GetNameBlob write the assembly
        /// part; setting null clears that flag.
        /// </summary>
        [ComVisible(false)]
        public AssemblyName TargetAssembly
        {
            get
            {
                Validate();

                return ProviderAssemblyName;
            }
            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                ProviderAssemblyName = value;
                if (value == null)
                    Flags &= ~AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214;
                else
                    Flags |= AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214;
            }
        }
        
        /// <summary>
        /// Reports the same flag that TargetAssembly sets, so it is true exactly when a target
        /// assembly has been assigned and not cleared.
        /// </summary>
        [ComVisible(false)]
        public bool HasStrongName
        {
            get
            {
                Validate();

                return (Flags & AssemblyFlags.c0fa400a7098c6aa28d4a46fa907c0214) != 0;
            }
        }

        /// <summary>
        /// Sets or clears one bit; it changes no field and affects the record only through the
        /// Flags word written at its start.
        /// </summary>
        [ComVisible(false)]
        public bool IsRetargetable
        {
            get
            {
                Validate();

                return (Flags & AssemblyFlags.cedd8166e17056cd3579ad137b848e148) != 0;
            }
            set
            {
                if (!IsLocked)
                    throw new InvalidOperationException(StringPool.GetString(1413));

                if (!value)
                    Flags &= ~AssemblyFlags.cedd8166e17056cd3579ad137b848e148;
                else
                    Flags |= AssemblyFlags.cedd8166e17056cd3579ad137b848e148;
            }
        }

        /// <summary>
        /// Passes straight through to ProviderAssembly, without the Validate call or IsLocked check
        /// that the other properties use.
        /// </summary>
        public Assembly LoadedAssembly
        {
            get { return ProviderAssembly; }
            set { ProviderAssembly = value; }
        }
    }
}
