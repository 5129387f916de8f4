namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using TaltaBex;

    internal sealed class Pciture
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return first == second;
        }
    }
}
