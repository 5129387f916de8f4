namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Threading;

    internal sealed class SymbolService
    {
        internal static readonly MemoryStream reason;
    }

    internal sealed class DockingPaneHelper
    {
        internal static readonly byte[] reason;
    }

    internal sealed class FormToken
    {
        internal static MemoryStream IncreaseReference(int capacity)
        {
            return new MemoryStream(capacity);
        }
    }

    internal sealed class GroupSet
    {
        internal static void IncreaseReference(MemoryStream stream, int capacity)
        {
            stream.Capacity = capacity;
        }
    }

    internal sealed class ContextSet
    {
        internal static object IncreaseReference()
        {
            return new object();
        }
    }

    internal sealed class PaneLoader
    {
        internal static void IncreaseReference(object lockObject)
        {
            Monitor.Enter(lockObject);
        }
    }

    internal sealed class ProjectToken
    {
        internal static void IncreaseReference(object lockObject)
        {
            Monitor.Exit(lockObject);
        }
    }

    internal sealed class MemoryFactory
    {
        internal static int IncreaseReference(Stream stream)
        {
            return stream.ReadByte();
        }
    }

    internal sealed class PageInvoker
    {
        internal static int IncreaseReference(Stream stream, byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }
    }

    internal sealed class PcitureToken
    {
        internal static long IncreaseReference(Stream stream)
        {
            return stream.Length;
        }
    }

    internal sealed class PackageResolver
    {
        internal static long IncreaseReference(Stream stream)
        {
            return stream.Position;
        }
    }

    internal sealed class PaneToken
    {
        internal static void IncreaseReference(Stream stream, long position)
        {
            stream.Position = position;
        }
    }

    internal sealed class DomainSet
    {
        internal static DESCryptoServiceProvider IncreaseReference()
        {
            return new DESCryptoServiceProvider();
        }
    }

    internal sealed class FormSettings
    {
        internal static int IncreaseReference(ICryptoTransform transform)
        {
            return transform.InputBlockSize;
        }
    }

    internal sealed class BookmarkService
    {
        internal static int IncreaseReference(ICryptoTransform transform)
        {
            return transform.OutputBlockSize;
        }
    }

    internal sealed class StoreEventArgs
    {
        internal static int IncreaseReference(ICryptoTransform transform, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }
    }

    internal sealed class ActivityToken
    {
        internal static byte[] IncreaseReference(ICryptoTransform transform, byte[] inputBuffer, int inputOffset, int inputCount)
        {
            return transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
        }
    }

    internal sealed class IconResolver
    {
        internal static DeflateStream IncreaseReference(Stream stream, CompressionMode mode)
        {
            return new DeflateStream(stream, mode);
        }
    }

    internal sealed class DriveOptions
    {
        internal static Assembly IncreaseReference()
        {
            return typeof(DriveOptions).Assembly;
        }
    }

    internal sealed class ClientEventArgs
    {
        internal static string IncreaseReference(Assembly assembly)
        {
            return assembly.FullName;
        }
    }

    internal sealed class ProcessLoader
    {
        internal static int IncreaseReference(string text, char value)
        {
            return text.IndexOf(value);
        }
    }

    internal sealed class ContextService
    {
        internal static string IncreaseReference(string text, int startIndex, int length)
        {
            return text.Substring(startIndex, length);
        }
    }

    internal sealed class Bookmark
    {
        internal static int IncreaseReference(string text, string value)
        {
            return text.IndexOf(value);
        }
    }

    internal sealed class OutlineFactory
    {
        internal static char IncreaseReference(string text, int index)
        {
            return text[index];
        }
    }

    internal sealed class DialogLoader
    {
        internal static long IncreaseReference(string text, NumberStyles style)
        {
            return long.Parse(text, style);
        }
    }

    internal sealed class ConditionOptions
    {
        internal static byte[] IncreaseReference(long value)
        {
            return BitConverter.GetBytes(value);
        }
    }

    internal sealed class PaneSerializer
    {
        internal static void IncreaseReference(Array array)
        {
            Array.Reverse(array);
        }
    }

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
