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
        internal static readonly byte[] reason;

        internal readonly int x;

        static AssemblyList()
        {
            if (reason == null)
            {
                string resourceName = "RGFsbGFSZXguU2VjdXJpdHlJbnRlcmZhY2VMZWdhY3kuRGVza3RvcC5Bc3NlbWJseUxpc3Q=";
                byte[] bytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                // The resource name is kept Base64-encoded and decoded to UTF-8 text just before
                // the lookup.
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

                reason = CommandSerializer.IncreaseReference(0x61L, resourceStream);
            }
        }

        public AssemblyList()
        {
        }

        /// <summary>
        /// The four number readers take four or eight bytes at offset in the machine's byte order.
        /// An offset too close to the end throws.
        /// </summary>
        internal static int IncreaseReference(int offset)
        {
            return System.BitConverter.ToInt32(AssemblyList.reason, offset);
        }

        internal static long ax(int offset)
        {
            return System.BitConverter.ToInt64(AssemblyList.reason, offset);
        }

        internal static float ay(int offset)
        {
            return System.BitConverter.ToSingle(AssemblyList.reason, offset);
        }

        internal static double az(int offset)
        {
            return System.BitConverter.ToDouble(AssemblyList.reason, offset);
        }

        /// <summary>
        /// A prefix byte with the top bit clear is itself the length (0 to 127). With top bits 10,
        /// it and the next byte give 14 bits, so 0x81 0x02 is 258. With top bits 11, four bytes
        /// give 30 bits. The copy starts just after the prefix.
        /// </summary>
        internal static void IncreaseReference(System.Array destination, int offset)
        {
            int length = 0;
            if ((AssemblyList.reason[offset] & 0x80) == 0)
            {
                length = AssemblyList.reason[offset];
                offset++;
            }
            else if ((AssemblyList.reason[offset] & 0x40) == 0)
            {
                length = (AssemblyList.reason[offset] & ~0x80) << 8;
                length |= AssemblyList.reason[offset + 1];
                offset += 2;
            }
            else
            {
                length = (AssemblyList.reason[offset] & ~0xC0) << 24;
                length |= AssemblyList.reason[offset + 1] << 16;
                length |= AssemblyList.reason[offset + 2] << 8;
                length |= AssemblyList.reason[offset + 3];
                offset += 4;
            }
            // A zero length leaves destination untouched, and destination must hold at least
            // length bytes.
            if (length < 1)
                return;
            System.Buffer.BlockCopy((System.Array)AssemblyList.reason, offset, destination, 0, length);
        }
    }
}
