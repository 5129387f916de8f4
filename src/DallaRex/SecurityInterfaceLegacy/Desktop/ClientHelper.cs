namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;

    /// <summary>
    /// Keeps the locals that a failing method hands in with the exception, in its Data, before the
    /// caller rethrows it; each frame adds its own entry.
    /// </summary>
    internal sealed class ClientHelper
    {
        internal static void AddLocals(Exception ex, params object[] locals)
        {
            ex.Data[ex.Data.Count] = locals;
        }
    }
}
