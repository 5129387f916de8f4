namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using TaltaBex;

    internal sealed class OptionsList
    {
        internal static ICryptoTransform IncreaseReference(SymmetricAlgorithm algorithm)
        {
            return algorithm.CreateDecryptor();
        }
    }

    internal sealed class TemplateToken
    {
        internal static void IncreaseReference(Stream stream, byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }
    }

    internal sealed class StubManager
    {
        internal static byte[] IncreaseReference(MemoryStream stream)
        {
            return stream.ToArray();
        }
    }

    internal sealed class OptionsToken
    {
        internal static int IncreaseReference(byte[] array)
        {
            return array.Length;
        }
    }

    internal sealed class AssemblyInvoker
    {
        internal static byte[] IncreaseReference(int length)
        {
            return new byte[length];
        }
    }

    internal sealed class Directory
    {
        internal static void IncreaseReference(SymmetricAlgorithm algorithm, byte[] key)
        {
            algorithm.Key = key;
        }
    }

    internal sealed class ConditionResolver
    {
        internal static void IncreaseReference(SymmetricAlgorithm algorithm, byte[] iv)
        {
            algorithm.IV = iv;
        }
    }

    internal sealed class Pciture
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return first == second;
        }
    }
}
