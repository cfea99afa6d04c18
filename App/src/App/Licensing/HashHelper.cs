/*
 * Builds and checks license keys made of a payload followed by a signature. The ComputeHash
 * overloads chain from string to bytes to a list of byte arrays, then pick SHA1 or
 * IncrementalHasher by algorithm code. Verify splits a decoded key by a bit size read from the
 * header and hashes the payload. It compares that hash with what KeyDerivation.Recover returns
 * from the signature and applies the payload only on a match. DeriveKey goes the other way, from
 * the same hash steps to a key.
 */
namespace App.Licensing
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    internal class HashHelper
    {
        public HashHelper()
        {
        }

        internal static byte[] ComputeHash(string text, uint algorithm)
        {
            // Null or empty text returns null instead of a hash.
            bool isEmpty = HttpHelper.IsNullOrEmpty(text);
            if (isEmpty)
            {
                return null;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return ComputeHash(bytes, algorithm);
        }

        internal static byte[] ComputeHash(byte[] data, uint algorithm)
        {
            byte[][] parts = new byte[][] { data };
            return ComputeHash(parts, algorithm);
        }

        internal static byte[] ComputeHash(byte[][] data, uint algorithm)
        {
            byte[] hash = null;
            // Any code other than 0x8004 gives a 16-byte IncrementalHasher result; 0x8003, used
            // throughout this class, takes this branch.
            if (algorithm != 0x8004)
            {
                IncrementalHasher hasher = new IncrementalHasher();
                hash = new byte[0x10];
                byte[][] parts = data;
                for (int i = 0; i < parts.Length; i++)
                {
                    byte[] part = parts[i];
                    hasher.Update(part, 0, part.Length);
                }
                hasher.Finish(hash, 0);
                return hash;
            }
            HashAlgorithm sha1 = SHA1.Create();
            byte[][] blocks = data;
            for (int i = 0; i < blocks.Length; i++)
            {
                byte[] block = blocks[i];
                int written = sha1.TransformBlock(block, 0, block.Length, block, 0);
            }
            // The empty final transform closes the SHA1 state; data must hold at least one array
            // because data[0] is passed as the buffer.
            byte[] finalBlock = sha1.TransformFinalBlock(data[0], 0, 0);
            return sha1.Hash;
        }

        internal static bool Verify(AssemblyBlobWriter blob, byte[] header)
        {
            int sizeBits = ReadSizeField(header);
            // A size of 64 bits means Base32 key text, otherwise Base64. The signature is the last
            // sizeBits/8 bytes, so a 20-byte key with size 64 splits into a 12-byte payload and an
            // 8-byte signature.
            byte[] keyBytes = (sizeBits == 0x40) ? HttpHelper.DecodeBase32(blob.LicenseKeyValue) : Convert.FromBase64String(blob.LicenseKeyValue);
            int payloadLength = keyBytes.Length - (sizeBits / 8);
            byte[] payload = new byte[payloadLength];
            Buffer.BlockCopy(keyBytes, 0, payload, 0, payloadLength);
            byte[] signature = new byte[keyBytes.Length - payloadLength];
            Buffer.BlockCopy(keyBytes, payloadLength, signature, 0, signature.Length);
            bool valid = Verify(payload, signature, header);
            if (valid)
            {
                blob.Apply(payload);
            }
            return valid;
        }

        internal static bool Verify(byte[] data, byte[] signature, byte[] header)
        {
            byte[] recovered = KeyDerivation.Recover(signature, header);
            byte[] hash = null;
            // Sizes above 128 bits compare the full 16-byte hash; smaller sizes use the 7-byte
            // short hash.
            if (ReadSizeField(header) > 0x80)
            {
                hash = ComputeHash(data, 0x8003);
            }
            else
            {
                hash = ComputeShortHash(data);
            }
            // Leading zero bytes become 1, 2, ..., so {0,0,5} starts {1,2,5}. DeriveKey does the
            // same, and the two must stay identical for the comparison to succeed.
            int i = 0;
            while (i < hash.Length && hash[i] == 0)
            {
                hash[i] = (byte) (i + 1);
                i++;
            }
            bool equal = HttpHelper.ArraySegmentEquals(recovered, 0, hash, 0, hash.Length);
            return equal;
        }

        internal static byte[] GenerateRandomBytes(int length)
        {
            byte[] bytes = new byte[length];
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            // No byte in the result is zero.
            random.GetNonZeroBytes(bytes);
            return bytes;
        }

        internal static int ReadSizeField(byte[] header)
        {
            // The 16-bit value at offset 1 is doubled, so a stored 32 gives a size of 64 bits.
            return (BitConverter.ToInt16(header, 1) * 2);
        }

        internal static string ConcatToBase64(byte[] data, byte[] signature)
        {
            byte[] combined = new byte[data.Length + signature.Length];
            data.CopyTo(combined, 0);
            signature.CopyTo(combined, data.Length);
            return Convert.ToBase64String(combined);
        }

        internal static string ConcatToSafeString(byte[] data, byte[] signature)
        {
            byte[] combined = new byte[data.Length + signature.Length];
            data.CopyTo(combined, 0);
            signature.CopyTo(combined, data.Length);
            string text = HttpHelper.EncodeBase32(combined);
            // The Base32 text gets a pooled separator, with 4 passed as the spacing.
            text = HttpHelper.InsertSeparatorEvery(text, StringPool.GetString(0x36d), 4);
            return text;
        }

        private static byte[] ComputeShortHash(byte[] data)
        {
            byte[] fullHash = ComputeHash(data, 0x8003);
            byte[] shortHash = new byte[7];
            int index = 0;
            // Takes the even-indexed bytes 0 through 12 of the 16-byte hash, exactly filling 7
            // bytes; the last two bytes are skipped.
            for (int i = 0; i < (fullHash.Length - 2); i += 2)
            {
                shortHash[index++] = fullHash[i];
            }
            return shortHash;
        }

        internal static byte[] DeriveKey(byte[] header, byte[] data)
        {
            byte[] hash = null;
            if (ReadSizeField(header) > 0x80)
            {
                hash = ComputeHash(data, 0x8003);
            }
            else
            {
                hash = ComputeShortHash(data);
            }
            int i = 0;
            while (i < hash.Length && hash[i] == 0)
            {
                hash[i] = (byte) (i + 1);
                i++;
            }
            // Verify compares what KeyDerivation.Recover returns against this same adjusted hash.
            byte[] key = KeyDerivation.Derive(hash, header);
            return key;
        }

        internal static byte[] Unwrap(byte[] header)
        {
            // Parses the header as a token and returns its payload.
            TokenReader reader = TokenReader.FromBytes(header);
            return reader.ReadPayload();
        }
    }
}
