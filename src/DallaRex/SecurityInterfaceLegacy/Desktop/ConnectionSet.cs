using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    internal sealed class ConnectionSet
    {
        internal static readonly byte[] data;

        static ConnectionSet()
        {
            if (data is null)
            {
                string resourceName = "RGFsbGFSZXguU2VjdXJpdHlJbnRlcmZhY2VMZWdhY3kuRGVza3RvcC5Db25uZWN0aW9uU2V0";
                byte[] bytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

                data = CommandSerializer.Unpack(97L, resourceStream);
            }
        }

        public ConnectionSet()
        {
        }

        /// <summary>
        /// Uses the same length prefix as AssemblyList: one, two or four bytes, chosen by the top
        /// two bits of the first byte.
        /// </summary>
        internal static string ReadString(int offset)
        {
            int length = 0;
            if ((ConnectionSet.data[offset] & 0x80) == 0)
            {
                length = ConnectionSet.data[offset];
                offset += 1;
            }
            else if ((ConnectionSet.data[offset] & 0x40) == 0)
            {
                length = (ConnectionSet.data[offset] & ~0x80) << 8;
                length |= ConnectionSet.data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (ConnectionSet.data[offset] & ~0xC0) << 24;
                length |= ConnectionSet.data[offset + 1] << 16;
                length |= ConnectionSet.data[offset + 2] << 8;
                length |= ConnectionSet.data[offset + 3];
                offset += 4;
            }

            // A zero length gives the empty string without decoding.
            if (length < 1)
            {
                return string.Empty;
            }

            // The length counts bytes, not characters. UTF-16 needs two bytes per character here,
            // so length 10 gives five characters.
            string text = Encoding.Unicode.GetString(ConnectionSet.data, offset, length);
            // Interning returns one shared instance for equal text across repeated lookups.
            return string.Intern(text);
        }
    }
}
