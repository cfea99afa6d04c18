using System.IO;

namespace Compression
{
    /// <summary>
    /// Reads a payload stored as a manifest resource: a flags byte, then the stored bytes. The
    /// stored bytes are handed back as they are; nothing here decrypts or inflates them, so only a
    /// payload stored plain (flags 0) reads as meant.
    /// </summary>
    internal static class PayloadReader
    {
        internal static byte[] ReadProtectedPayload(Stream stream)
        {
            using (stream)
            {
                stream.ReadByte();
                var stored = new MemoryStream();
                stream.CopyTo(stored);
                return stored.ToArray();
            }
        }
    }
}
