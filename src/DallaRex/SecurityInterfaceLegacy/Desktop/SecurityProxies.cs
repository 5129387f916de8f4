namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using TaltaBex;

    internal sealed class ToolboxQueue
    {
        internal static bool IncreaseReference(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    internal sealed class FunctionDesigner
    {
        internal static Rfc2898DeriveBytes IncreaseReference(string password, int saltSize)
        {
            return new Rfc2898DeriveBytes(password, saltSize);
        }
    }

    internal sealed class DiskSet
    {
        internal static Rfc2898DeriveBytes IncreaseReference(string password, byte[] salt)
        {
            return new Rfc2898DeriveBytes(password, salt);
        }
    }

    internal sealed class ContextSite
    {
        internal static byte[] IncreaseReference(Rfc2898DeriveBytes deriveBytes)
        {
            return deriveBytes.Salt;
        }
    }

    internal sealed class PartitionProvider
    {
        internal static byte[] IncreaseReference(DeriveBytes deriveBytes, int count)
        {
            return deriveBytes.GetBytes(count);
        }
    }

    internal sealed class AddinConverter
    {
        internal static Encoding IncreaseReference()
        {
            return Encoding.UTF8;
        }
    }

    /// <summary>
    /// The legacy encoding, which gives other bytes than UTF-8 for every password.
    /// </summary>
    internal sealed class PcitureStream
    {
        internal static Encoding IncreaseReference()
        {
            return Encoding.Unicode;
        }
    }

    internal sealed class PcitureProvider
    {
        internal static byte[] IncreaseReference(Encoding encoding, string value)
        {
            return encoding.GetBytes(value);
        }
    }

    internal sealed class DirectoryHelper
    {
        internal static string IncreaseReference(Encoding encoding, byte[] bytes)
        {
            return encoding.GetString(bytes);
        }
    }

    internal sealed class DeviceSite
    {
        internal static MemoryStream IncreaseReference()
        {
            return new MemoryStream();
        }
    }

    internal sealed class ToolbarCollection
    {
        internal static CryptoStream IncreaseReference(Stream stream, ICryptoTransform transform, CryptoStreamMode mode)
        {
            return new CryptoStream(stream, transform, mode);
        }
    }

    internal sealed class XmlFileLoader
    {
        internal static ICryptoTransform IncreaseReference(SymmetricAlgorithm algorithm)
        {
            return algorithm.CreateEncryptor();
        }
    }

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

    internal sealed class AddinTree
    {
        internal static void IncreaseReference(CryptoStream stream)
        {
            stream.FlushFinalBlock();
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

    internal sealed class WindowSet
    {
        internal static string IncreaseReference(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }
    }

    internal sealed class WindowSerializer
    {
        internal static byte[] IncreaseReference(string text)
        {
            return Convert.FromBase64String(text);
        }
    }

    internal sealed class ServerConverter
    {
        internal static Rijndael IncreaseReference()
        {
            return Rijndael.Create();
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

    internal sealed class AssemblyHelper
    {
        internal static int IncreaseReference(SymmetricAlgorithm algorithm)
        {
            return algorithm.KeySize;
        }
    }

    internal sealed class NetworkQueue
    {
        internal static int IncreaseReference(SymmetricAlgorithm algorithm)
        {
            return algorithm.BlockSize;
        }
    }

    internal sealed class GroupCollection
    {
        internal static HashAlgorithm IncreaseReference()
        {
            return SHA256.Create();
        }
    }

    internal sealed class FunctionAttribute
    {
        internal static byte[] IncreaseReference(HashAlgorithm algorithm, byte[] buffer)
        {
            return algorithm.ComputeHash(buffer);
        }
    }

    internal sealed class TextFileLoader
    {
        internal static string IncreaseReference(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }
    }

    internal sealed class XmlFileManager
    {
        internal static string IncreaseReference(string text, string oldValue, string newValue)
        {
            return text.Replace(oldValue, newValue);
        }
    }

    internal sealed class PaneTable
    {
        internal static Exception IncreaseReference(string message)
        {
            return new ArgumentException(message);
        }
    }

    internal sealed class Pciture
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return first == second;
        }
    }

    internal sealed class PathStream
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return first != second;
        }
    }

    internal sealed class MemoryOptions
    {
        internal static string IncreaseReference(RoyalSecurityInterfaceBase securityInterface, string password, string hash)
        {
            return securityInterface.GetPasswordHash(password, hash);
        }
    }

    internal sealed class LineSite
    {
        internal static string IncreaseReference(RoyalSecurityInterfaceBase securityInterface, TaltaBex.DallaRex document)
        {
            return securityInterface.GetPasswordCheck(document);
        }
    }

    internal sealed class StubTable
    {
        internal static bool IncreaseReference(RoyalSecurityInterfaceBase securityInterface, string passwordCheck, string password)
        {
            return securityInterface.IsPasswordCheckValid(passwordCheck, password);
        }
    }

    internal sealed class PartitionInfo
    {
        internal static string IncreaseReference(TaltaBex.DallaRex document)
        {
            return document.PasswordHash;
        }
    }

    internal sealed class StreamEventArgs
    {
        internal static void IncreaseReference(TaltaBex.DallaRex document, string passwordHash)
        {
            document.PasswordHash = passwordHash;
        }
    }
}
