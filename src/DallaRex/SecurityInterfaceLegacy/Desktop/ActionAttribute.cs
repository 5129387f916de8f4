namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    /// <summary>
    /// Only holds the array it is given. The array is not copied.
    /// </summary>
    internal sealed class ActionAttribute
    {
        internal byte[] data;

        internal ActionAttribute(byte[] data)
        {
            this.data = data;
        }
    }
}
