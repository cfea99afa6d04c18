using System.Text;
using System.IO;
using System.Reflection;

namespace Compression
{
    /// <summary>
    /// Strings stored in one byte array read from a manifest resource, found by byte offset.
    /// </summary>
    class StringPool
    {
        internal static readonly byte[] stringData;
        static StringPool()
        {
            byte[] existingData = stringData;
            if (existingData == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                Stream resourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + executingAssembly.GetName().Name);
                stringData = PayloadReader.ReadProtectedPayload(resourceStream);
            }
        }

        /// <summary>
        /// The index is a byte offset where a length prefix starts; the length that follows is in
        /// bytes of UTF-16 text.
        /// </summary>
        internal static string GetString(int index)
        {
            int len = 0;

            // A clear top bit means a one-byte length of up to 127.
            if ((stringData[index] & 0x80) == 0)
            {
                // 01111111
                // 0x7F
                len = stringData[index];
                ++index;
            }
            else if ((stringData[index] & 0x40) == 0)
            {
                len = (stringData[index] & ~0x80) << 8;
                len |= stringData[index + 1];
                index += 2;
            }
            else
            {
                len = (stringData[index] & ~0xC0) << 24;
                len |= stringData[index + 1] << 16;
                len |= stringData[index + 2] << 8;
                len |= stringData[index + 3];
                index += 4;
            }

            if (len < 1)
                return string.Empty;

            string str = System.Text.Encoding.Unicode.GetString(stringData, index, len);

            // Check if we have a string duplicate already
            return string.Intern(str);
        }
    }
}
