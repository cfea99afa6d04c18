using System.IO;
using System.Reflection;

namespace Catalog
{
    /// <summary>
    /// Strings stored in one byte array read from a manifest resource named after this assembly
    /// twice, found by byte offset. The resource is a flags byte, then the stored bytes, which are
    /// used as they are.
    /// </summary>
    internal static class StringTable
    {
        internal static readonly byte[] stringData;

        static StringTable()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            using (Stream resourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + executingAssembly.GetName().Name))
            {
                resourceStream.ReadByte();
                var stored = new MemoryStream();
                resourceStream.CopyTo(stored);
                stringData = stored.ToArray();
            }
        }

        /// <summary>
        /// The index is a byte offset where a length prefix starts: one byte up to 127, else two
        /// bytes (top bits 10) or four (top bits 11); the length counts bytes of UTF-16 text.
        /// </summary>
        internal static string GetString(int index)
        {
            int len;
            if ((stringData[index] & 0x80) == 0)
            {
                len = stringData[index];
                index++;
            }
            else if ((stringData[index] & 0x40) == 0)
            {
                len = ((stringData[index] & ~0x80) << 8) | stringData[index + 1];
                index += 2;
            }
            else
            {
                len = ((stringData[index] & ~0xC0) << 24) | (stringData[index + 1] << 16) | (stringData[index + 2] << 8) | stringData[index + 3];
                index += 4;
            }

            if (len < 1)
                return string.Empty;

            return string.Intern(System.Text.Encoding.Unicode.GetString(stringData, index, len));
        }
    }
}
