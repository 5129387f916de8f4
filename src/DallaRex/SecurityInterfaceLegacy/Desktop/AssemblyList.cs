using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    /// <summary>
    /// Holds one byte block loaded once per process; the lookups below read it by offset.
    /// </summary>
    internal sealed class AssemblyList
    {
        internal static readonly byte[] data;

        internal readonly int x;

        static AssemblyList()
        {
            if (data == null)
            {
                string resourceName = "RGFsbGFSZXguU2VjdXJpdHlJbnRlcmZhY2VMZWdhY3kuRGVza3RvcC5Bc3NlbWJseUxpc3Q=";
                byte[] bytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                // The resource name is kept Base64-encoded and decoded to UTF-8 text just before
                // the lookup.
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

                data = CommandSerializer.Unpack(0x61L, resourceStream);
            }
        }

        public AssemblyList()
        {
        }

        /// <summary>
        /// The four number readers take four or eight bytes at offset in the machine's byte order.
        /// An offset too close to the end throws.
        /// </summary>
        internal static int ReadInt32(int offset)
        {
            return System.BitConverter.ToInt32(AssemblyList.data, offset);
        }

        internal static long ReadInt64(int offset)
        {
            return System.BitConverter.ToInt64(AssemblyList.data, offset);
        }

        internal static float ReadSingle(int offset)
        {
            return System.BitConverter.ToSingle(AssemblyList.data, offset);
        }

        internal static double ReadDouble(int offset)
        {
            return System.BitConverter.ToDouble(AssemblyList.data, offset);
        }

        /// <summary>
        /// A prefix byte with the top bit clear is itself the length (0 to 127). With top bits 10,
        /// it and the next byte give 14 bits, so 0x81 0x02 is 258. With top bits 11, four bytes
        /// give 30 bits. The copy starts just after the prefix.
        /// </summary>
        internal static void CopyBytes(System.Array destination, int offset)
        {
            int length = 0;
            if ((AssemblyList.data[offset] & 0x80) == 0)
            {
                length = AssemblyList.data[offset];
                offset++;
            }
            else if ((AssemblyList.data[offset] & 0x40) == 0)
            {
                length = (AssemblyList.data[offset] & ~0x80) << 8;
                length |= AssemblyList.data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (AssemblyList.data[offset] & ~0xC0) << 24;
                length |= AssemblyList.data[offset + 1] << 16;
                length |= AssemblyList.data[offset + 2] << 8;
                length |= AssemblyList.data[offset + 3];
                offset += 4;
            }
            // A zero length leaves destination untouched, and destination must hold at least
            // length bytes.
            if (length < 1)
                return;
            System.Buffer.BlockCopy(AssemblyList.data, offset, destination, 0, length);
        }
    }
}
