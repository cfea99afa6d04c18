/*
 * Static helpers for the licensing code, covering byte arrays, text encodings, string splitting
 * and process launching. Most methods are pure and stand alone; the only shared state is the set
 * of static strings read from StringPool when the type initializes. Some work comes in chains.
 * UrlEncode runs through GetUrlEncodedBytes, UrlEncodeBytes, IsUnreservedChar and ToHexDigit.
 * SplitByDelimiters records delimiter positions with FindDelimiterMatches and then cuts pieces
 * with BuildSplitParts. EncodeBase32 and DecodeBase32 pack 5-bit alphabet positions into bytes and
 * back, so both depend on the same Base32Alphabet value.
 */
namespace App.Licensing
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Stateless helper class; every member is static apart from the constant declarations.
    /// </summary>
    internal class HttpHelper
    {
        internal const char BacktickChar = '`';
        internal const char TildeChar = '~';
        internal const string BangString = "!";
        internal const string TildeBangString = "~!";
        /// <summary>
        /// Whitelist consulted by StripExcludedChars; any character not found in this string is
        /// dropped.
        /// </summary>
        private static readonly string AllowedChars = StringPool.GetString(3711);
        /// <summary>
        /// A character's position in this string is its 5-bit value. EncodeBase32 indexes positions
        /// 0 to 31 and DecodeBase32 uses IndexOf, which finds the first match. Round trips
        /// therefore need at least 32 characters with no duplicates. The field is writable, so
        /// reassigning it changes both methods.
        /// </summary>
        internal static string Base32Alphabet = StringPool.GetString(3843);
        internal static string Base64StandardChar = StringPool.GetString(3908);
        internal static string Base64UrlSafeChar = StringPool.GetString(3911);

        /// <summary>
        /// Builds a regex from a wildcard pattern by placing the translated pattern between two
        /// pooled fragments. '*' and '?' become pooled fragments, a backslash makes the next
        /// character literal, and a trailing lone backslash is dropped. Example: "a\*b" yields the
        /// escaped 'a', a literal '*', then 'b'.
        /// </summary>
        internal static string WildcardToRegexPattern(string sPattern)
        {
            StringBuilder builder = new StringBuilder(sPattern.Length + 8);
            builder.Append(StringPool.GetString(3599));
            for (int i = 0; i < sPattern.Length; i++)
            {
                switch (sPattern[i])
                {
                    case '*':
                        builder.Append(StringPool.GetString(3602));
                        break;

                    case '?':
                        builder.Append(StringPool.GetString(3607));
                        break;

                    case '\\':
                        if (i < (sPattern.Length - 1))
                        {
                            // Advances i past the escaped character so the loop does not process
                            // it a second time.
                            builder.Append(Regex.Escape(sPattern[++i].ToString()));
                        }
                        break;

                    default:
                        builder.Append(Regex.Escape(sPattern[i].ToString()));
                        break;
                }
            }
            builder.Append(StringPool.GetString(3610));
            return builder.ToString();
        }

        internal static bool IsNullOrEmpty(string str)
        {
            if (str != null)
            {
                return (str.Length == 0);
            }
            return true;
        }

        internal static byte[] CopyBytes(byte[] arr)
        {
            if (arr == null)
            {
                return null;
            }
            byte[] buffer = new byte[arr.Length];
            arr.CopyTo(buffer, 0);
            return buffer;
        }

        /// <summary>
        /// Null and empty arrays both count as all zero.
        /// </summary>
        internal static bool IsAllZero(byte[] arr)
        {
            if (arr == null)
            {
                return true;
            }
            foreach (byte num in arr)
            {
                if (num != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a copy without the trailing zero bytes, or null when the input is null, empty or
        /// all zeros. Example: {1,0,2,0,0} gives {1,0,2}; inner zeros are kept.
        /// </summary>
        internal static byte[] TrimTrailingZeros(byte[] arr)
        {
            if (arr == null)
            {
                return null;
            }
            int index = arr.Length - 1;
            while (index >= 0)
            {
                if (arr[index] != 0)
                {
                    break;
                }
                index--;
            }
            if (index == -1)
            {
                return null;
            }
            byte[] buffer = new byte[index + 1];
            for (index = 0; index < buffer.Length; index++)
            {
                buffer[index] = arr[index];
            }
            return buffer;
        }

        /// <summary>
        /// Reads up to the first four bytes as a little-endian integer; missing bytes count as
        /// zero. Example: {0x01,0x02} gives 0x0201, which is 513.
        /// </summary>
        internal static HashAlgorithmKind ReadValueKind(byte[] bytes)
        {
            uint num = 0;
            for (int i = 0; (i < 4) && (i < bytes.Length); i++)
            {
                num = (uint) (num | (bytes[i] << (0x8 * i)));
            }
            // Clears the top bit so the cast to int is never negative.
            num &= 2147483647;
            return (HashAlgorithmKind) ((int) num);
        }

        /// <summary>
        /// Starts cmd through the shell using the pooled verb, with a maximized window.
        /// </summary>
        internal static void OpenMaximized(string cmd)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo {
                UseShellExecute = true,
                Arguments = string.Empty,
                FileName = cmd,
                Verb = StringPool.GetString(3613),
                WindowStyle = ProcessWindowStyle.Maximized
            };
            Process process = Process.Start(startInfo);
            // Process.Start may return null when no new process is started. Dispose only releases
            // the handle and leaves the started process running.
            if (process != null) process.Dispose();
        }

        internal static bool IsNullOrEmpty(Array arr)
        {
            if (arr != null)
            {
                return (arr.Length == 0);
            }
            return true;
        }

        internal static string ToGuidString(string val)
        {
            return ToGuidString(val, false);
        }

        /// <summary>
        /// Hashes val with HashHelper and formats the result as a Guid using a pooled format. The
        /// pooled substring is then prefixed with a digit from 0 to 8, taken from the first hash
        /// byte. Null input gives an empty string and an empty hash gives null. Any exception, such
        /// as the Guid constructor rejecting a buffer that is not 16 bytes, also gives an empty
        /// string.
        /// </summary>
        internal static string ToGuidString(string val, bool reverseBytes)
        {
            try
            {
                if (val == null)
                {
                    return string.Empty;
                }
                byte[] buffer = HashHelper.ComputeHash(val, 32771u);
                if (IsNullOrEmpty(buffer))
                {
                    return null;
                }
                if (reverseBytes)
                {
                    // Reversing happens before the Guid is built, so both the Guid text and the
                    // digit from buffer[0] change.
                    Array.Reverse(buffer);
                }
                Guid guid = new Guid(buffer);
                string str = guid.ToString(StringPool.GetString(3622));
                return str.Replace(StringPool.GetString(3625), (buffer[0] % 9).ToString() + StringPool.GetString(3625));
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Joins Names[i], a pooled separator and the URL-encoded Fields[i], with a pooled
        /// delimiter between pairs. Names are not encoded. Any exception, such as Fields being
        /// shorter than Names, gives an empty string rather than partial output.
        /// </summary>
        internal static string FormatPairs(string[] Names, string[] Fields)
        {
            string str = string.Empty;
            StringBuilder builder = new StringBuilder();
            try
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(StringPool.GetString(3628));
                    }
                    builder.Append(Names[i]);
                    builder.Append(StringPool.GetString(3631));
                    builder.Append(UrlEncode(Fields[i]));
                }
                str = builder.ToString();
            }
            catch
            {
                str = string.Empty;
            }
            return str;
        }

        /// <summary>
        /// Adds the pooled separator between the two parts only when sPath does not already end
        /// with it, so it is never doubled.
        /// </summary>
        internal static string JoinWithSeparator(string sPath, string sAppend)
        {
            string str = sPath;
            if (str.EndsWith(StringPool.GetString(3634)))
            {
                return (str + sAppend);
            }
            return (str + StringPool.GetString(3634) + sAppend);
        }

        internal static string StripExcludedChars(string s)
        {
            StringBuilder builder = new StringBuilder(s.Length);
            foreach (char ch in s)
            {
                if (AllowedChars.IndexOf(ch) != -1)
                {
                    builder.Append(ch);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Reverses EncodeBase32. Each character's alphabet position adds 5 bits above the bits
        /// already pending, and a byte is emitted whenever 8 or more are pending. Bits left over at
        /// the end are discarded. The output length is length*5/8, rounded down: 8 characters give
        /// 5 bytes and 7 give 4. Null, empty or invalid input gives null.
        /// </summary>
        internal static byte[] DecodeBase32(string sEncoded)
        {
            if ((sEncoded != null) && (sEncoded.Length != 0))
            {
                try
                {
                    // Removes every occurrence of the pooled string before the buffer is sized, so
                    // those characters do not count toward the length.
                    sEncoded = sEncoded.Replace(StringPool.GetString(877), string.Empty);
                    uint num = 0;
                    int num2 = 0;
                    byte[] buffer = new byte[(sEncoded.Length * 5) / 8];
                    int num3 = 0;
                    foreach (char ch in sEncoded)
                    {
                        int index = Base32Alphabet.IndexOf(ch);
                        if (index == -1)
                        {
                            // Thrown only to reach the catch below, which turns it into a null
                            // result.
                            throw new ArgumentException(StringPool.GetString(3637));
                        }
                        num |= (uint) (index << num2);
                        if ((num2 += 5) >= 8)
                        {
                            num2 -= 8;
                            buffer[num3++] = (byte) (num & 0xff);
                            num = num >> 8;
                        }
                    }
                    return buffer;
                }
                catch
                {
                }
                return null;
            }
            return null;
        }

        internal static void BitwiseNotBytes(byte[] arr)
        {
            int index = 0;
            while (index < arr.Length)
            {
                arr[index] = (byte) ~arr[index];
                index++;
            }
        }

        /// <summary>
        /// Splits chain at any of the given delimiter strings and keeps empty pieces. With no
        /// separators it falls back to String.Split with a null separator, which splits on
        /// whitespace. With no matches it returns the whole chain as the only element.
        /// </summary>
        [ComVisible(false)]
        internal static string[] SplitByDelimiters(string chain, string[] separators)
        {
            if ((separators == null) || (separators.Length == 0))
            {
                return chain.Split(null);
            }
            // Sized to chain.Length because matches never overlap, so there is at most one match
            // per character position.
            int[] startIndex = new int[chain.Length];
            int[] length = new int[chain.Length];
            int count = FindDelimiterMatches(chain, separators, ref startIndex, ref length);
            if (count == 0)
            {
                string[] strArray = new string[1];
                strArray[0] = chain;
                return strArray;
            }
            // int.MaxValue sets no practical limit on the number of parts.
            return BuildSplitParts(chain, startIndex, length, count, 0x7fffffff);
        }

        /// <summary>
        /// Scans left to right and, at each position, tries the delimiters in array order; the
        /// first match wins. If "a" comes before "ab", then "ab" can never match. Null or empty
        /// delimiters are skipped. After a match the scan jumps past it, and it stops once Start is
        /// full. Returns the match count. Example: "a,,b" with {","} records starts 1 and 2, each
        /// of length 1.
        /// </summary>
        internal static int FindDelimiterMatches(string chain, string[] setOfChars, ref int[] Start, ref int[] Count)
        {
            int num = 0;
            int maxMatches = Start.Length;
            int index = 0;
            while (index < chain.Length)
            {
                if (num >= maxMatches)
                {
                    break;
                }
                for (int i = 0; i < setOfChars.Length; i++)
                {
                    string str = setOfChars[i];
                    if (!IsNullOrEmpty(str))
                    {
                        int num6 = str.Length;
                        // The first character is compared first. A one-character delimiter then
                        // needs no further check, while a longer one must fit in the remaining
                        // text and match ordinally.
                        if ((chain[index] == str[0]) && ((num6 <= (chain.Length - index)) && ((num6 == 1) || (string.CompareOrdinal(chain, index, str, 0, num6) == 0))))
                        {
                            Start[num] = index;
                            Count[num] = num6;
                            num++;
                            index += num6 - 1;
                            break;
                        }
                    }
                }
                index++;
            }
            return num;
        }

        /// <summary>
        /// field is the maximum number of parts; once that many minus one pieces are cut, the
        /// remainder, including any later delimiters, goes into the last part. A null Count treats
        /// every delimiter as one character long. Examples: "a,,b" gives {"a","","b"}, and "a,"
        /// gives {"a",""}, because a delimiter at the end produces an empty final part.
        /// </summary>
        internal static string[] BuildSplitParts(string chain, int[] Start, int[] Count, int Matches, int field)
        {
            int startIndex = 0;
            int num4 = 0;
            field--;
            int currentField = (Matches < field) ? Matches : field;
            string[] strArray = new string[currentField + 1];
            for (int i = 0; (i < currentField) && (startIndex < chain.Length); i++)
            {
                strArray[num4++] = chain.Substring(startIndex, Start[i] - startIndex);
                startIndex = Start[i] + ((Count != null) ? Count[i] : 1);
            }
            if ((startIndex < chain.Length) && (currentField >= 0))
            {
                strArray[num4] = chain.Substring(startIndex);
                return strArray;
            }
            if (num4 == currentField)
            {
                strArray[num4] = string.Empty;
            }
            return strArray;
        }

        /// <summary>
        /// Emits one alphabet character per 5 bits, reading each byte from its low bits upward, so
        /// n bytes give ceil(8n/5) characters. num4 is the bit offset inside the current byte. From
        /// offset 4 upward the group spans into the next byte, whose low (num4-3) bits are shifted
        /// above the bits taken from the current byte. Past the last byte those bits are zero.
        /// Example: {0xFF} gives alphabet positions 31 and 7.
        /// </summary>
        internal static string EncodeBase32(byte[] byteData)
        {
            if ((byteData == null) || (byteData.Length == 0))
            {
                return string.Empty;
            }
            string str = string.Empty;
            uint num = 0;
            uint num2 = 0;
            uint num3 = 0;
            int num4 = 0;
            int num5 = 0;
            while (num5 < byteData.Length)
            {
                num = byteData[num5];
                num = num >> num4;
                num = (uint) (num & 0x1f);
                num2 = 0;
                if ((num4 - 3) > 0)
                {
                    num2 = (num5 >= (byteData.Length - 1)) ? 0u : byteData[num5 + 1];
                    num2 = (uint) (num2 & ((1 << (num4 - 3)) - 1));
                    num2 = num2 << (8 - num4);
                }
                num3 = num + num2;
                str = str + Base32Alphabet[(int) num3];
                // Once the offset passes the byte boundary, the method moves to the next byte and
                // keeps the overflow as the new offset.
                if ((num4 += 5) >= 8)
                {
                    num5++;
                    num4 -= 8;
                }
            }
            return str;
        }

        /// <summary>
        /// Encodes as UTF-8 and then applies form-style escaping.
        /// </summary>
        internal static string UrlEncode(string str)
        {
            if (str == null)
            {
                return null;
            }
            return UrlEncode(str, Encoding.UTF8);
        }

        internal static string UrlEncode(string str, Encoding encoding)
        {
            if (str == null)
            {
                return null;
            }
            byte[] buffer = GetUrlEncodedBytes(str, encoding);
            // The escaped bytes contain only ASCII characters, so decoding them as ASCII loses
            // nothing.
            return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
        }

        internal static byte[] GetUrlEncodedBytes(string str, Encoding encoding)
        {
            if (str == null)
            {
                return null;
            }
            byte[] bytes = encoding.GetBytes(str);
            return UrlEncodeBytes(bytes, 0, bytes.Length, false);
        }

        /// <summary>
        /// Counts spaces and bytes needing escapes first, so the output is allocated once: spaces
        /// stay one byte ('+') and every other escaped byte grows to three ('%' plus two lowercase
        /// hex digits). If nothing needs changing and inFileName is false, the input array itself
        /// is returned. Example: "a b&amp;" becomes "a+b%26". Bytes of 0x80 and above are never
        /// unreserved, so every byte of a multi-byte UTF-8 sequence is escaped.
        /// </summary>
        private static byte[] UrlEncodeBytes(byte[] bytes, int index, int count, bool inFileName)
        {
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < count; i++)
            {
                char c = (char) bytes[index + i];
                if (c == ' ')
                {
                    num++;
                }
                else if (!IsUnreservedChar(c))
                {
                    num2++;
                }
            }
            if ((!inFileName && (num == 0)) && (num2 == 0))
            {
                return bytes;
            }
            byte[] buffer = new byte[count + (num2 * 2)];
            int num4 = 0;
            for (int j = 0; j < count; j++)
            {
                byte num6 = bytes[index + j];
                char ch2 = (char) num6;
                if (IsUnreservedChar(ch2))
                {
                    buffer[num4++] = num6;
                    continue;
                }
                if (ch2 != ' ')
                {
                    buffer[num4++] = 0x25;
                    buffer[num4++] = (byte) ToHexDigit((num6 >> 4) & 15);
                    buffer[num4++] = (byte) ToHexDigit(num6 & 15);
                    continue;
                }
                buffer[num4++] = 0x2b;
            }
            return buffer;
        }

        /// <summary>
        /// Maps 0 to 9 to '0' to '9' and 10 to 15 to lowercase 'a' to 'f'; for example 12 gives
        /// 'c'. Inputs outside 0 to 15 are not checked.
        /// </summary>
        internal static char ToHexDigit(int i)
        {
            if (i <= 9)
            {
                return (char) (i + 0x30);
            }
            return (char) ((i - 10) + 0x61);
        }

        /// <summary>
        /// Letters, digits and the eight listed punctuation characters pass through UrlEncodeBytes
        /// unchanged.
        /// </summary>
        internal static bool IsUnreservedChar(char ch)
        {
            if (((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z')))
            {
                return true;
            }
            if ((ch >= '0') && (ch <= '9'))
            {
                return true;
            }
            switch (ch)
            {
                case '-':
                case '_':
                case '.':
                case '!':
                case '\'':
                case '(':
                case ')':
                case '*':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Formats each byte with the pooled format string and concatenates the results with no
        /// separator. Null gives an empty string.
        /// </summary>
        internal static string JoinByteStrings(byte[] byteData)
        {
            if (byteData == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteData.Length; i++)
            {
                builder.Append(byteData[i].ToString(StringPool.GetString(3706)));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Reads two characters per byte, so a trailing odd character is ignored. Example: "0aFF"
        /// gives {0x0A,0xFF}. A pair that is not hex makes byte.Parse throw.
        /// </summary>
        internal static byte[] ParseHexString(string byteData)
        {
            byte[] buffer = new byte[byteData.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = byte.Parse(byteData.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return buffer;
        }

        /// <summary>
        /// Compares count bytes starting at the two offsets. A count of zero gives true. An index
        /// outside either array is caught and gives false.
        /// </summary>
        internal static bool ArraySegmentEquals(byte[] bytes1, int index1, byte[] bytes2, int index2, int count)
        {
            try
            {
                for (int i = 0; i < count; i++)
                {
                    if (bytes1[index1 + i] != bytes2[index2 + i])
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The first pass sums the lengths so that the second pass can copy each array into a
        /// single allocation in order.
        /// </summary>
        internal static byte[] ConcatArrays(byte[][] byteArrays)
        {
            int num = 0;
            foreach (byte[] buffer in byteArrays)
            {
                num += buffer.Length;
            }
            byte[] destinationArray = new byte[num];
            int destinationIndex = 0;
            foreach (byte[] buffer2 in byteArrays)
            {
                buffer2.CopyTo(destinationArray, destinationIndex);
                destinationIndex += buffer2.Length;
            }
            return destinationArray;
        }

        /// <summary>
        /// Keeps the bytes at even indexes; an odd final byte is dropped. Example: {1,0,2,0,3}
        /// gives {1,2}.
        /// </summary>
        internal static byte[] TakeEverySecondByte(byte[] byteData)
        {
            byte[] buffer = new byte[byteData.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = byteData[i * 2];
            }
            return buffer;
        }

        /// <summary>
        /// Breaks line into chunks of maxLength characters joined by chr. Example: "abcdefg", "-",
        /// 3 gives "abc-def-g". The last chr is trimmed because it is added after every chunk,
        /// including the final one.
        /// </summary>
        internal static string InsertSeparatorEvery(string line, string chr, int maxLength)
        {
            int startIndex = 0;
            string str = string.Empty;
            while (startIndex < line.Length)
            {
                str = (str + line.Substring(startIndex, Math.Min(maxLength, line.Length - startIndex))) + chr;
                startIndex += maxLength;
            }
            if (str.EndsWith(chr))
            {
                str = str.Substring(0, str.Length - chr.Length);
            }
            return str;
        }

        /// <summary>
        /// Copies the first firstSectorSize bytes into firstSector and the rest into remainingData.
        /// A size larger than data makes Array.Copy throw.
        /// </summary>
        internal static void SplitBytesAt(byte[] data, out byte[] firstSector, out byte[] remainingData, int firstSectorSize)
        {
            firstSector = new byte[firstSectorSize];
            Array.Copy(data, 0, firstSector, 0, firstSectorSize);
            remainingData = new byte[data.Length - firstSectorSize];
            Array.Copy(data, firstSectorSize, remainingData, 0, remainingData.Length);
        }

        /// <summary>
        /// Swaps every occurrence of the pooled standard string for the pooled URL-safe one. When
        /// there is none, the original instance is returned unchanged.
        /// </summary>
        internal static string ReplaceStandardSeparator(string sFolderName)
        {
            if (sFolderName.IndexOf(Base64StandardChar) == -1)
            {
                return sFolderName;
            }
            return sFolderName.Replace(Base64StandardChar, Base64UrlSafeChar);
        }

        /// <summary>
        /// The inverse of ReplaceStandardSeparator.
        /// </summary>
        internal static string RestoreStandardSeparator(string sGUID)
        {
            return sGUID.Replace(Base64UrlSafeChar, Base64StandardChar);
        }

        /// <summary>
        /// Inverts every bit in place, with the same effect as BitwiseNotBytes; applying it twice
        /// restores the original bytes.
        /// </summary>
        internal static void BitwiseNotBytesInPlace(byte[] arr)
        {
            int index = 0;
            while (index < arr.Length)
            {
                arr[index] = (byte) ~arr[index];
                index++;
            }
        }
    }
}
