namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Threading;

    /// <summary>
    /// Keeps the locals that a failing method hands in with the exception, in its Data, before the
    /// caller rethrows it; each frame adds its own entry.
    /// </summary>
    internal sealed class ClientHelper
    {
        internal static void IncreaseReference(Exception ex, object[] locals)
        {
            ex.Data[ex.Data.Count] = locals;
        }

        internal static void ListSymbol(Exception ex, object first, object second, object third)
        {
            ClientHelper.IncreaseReference(ex, new object[] { first, second, third });
        }

        internal static void ExitToolbox(Exception ex, object first, object second, object third, object fourth, object fifth, object sixth, object seventh)
        {
            ClientHelper.IncreaseReference(ex, new object[] { first, second, third, fourth, fifth, sixth, seventh });
        }

        internal static void ExitToolbox(Exception ex)
        {
            ClientHelper.IncreaseReference(ex, new object[0]);
        }
    }
}
