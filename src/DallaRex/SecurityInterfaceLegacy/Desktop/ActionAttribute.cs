namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    /// <summary>
    /// Only holds the array it is given. The array is not copied.
    /// </summary>
    internal sealed class ActionAttribute
    {
        internal byte[] reason;

        internal ActionAttribute(byte[] data)
        {
            this.reason = data;
        }
    }
}
