#region Using directives

using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
#endregion

namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    internal sealed class CommandSerializer
    {
        #region Fields

        private static readonly object syncRoot;
        private static readonly int decryptedInitialCapacity;
        private static readonly int decompressedInitialCapacity;
        private static readonly MemoryStream decryptedStream;
        private static readonly MemoryStream decompressedStream;

        #endregion

        #region Constructor

        static CommandSerializer()
        {
            decryptedStream = null;
            decompressedStream = null;
            decryptedInitialCapacity = int.MaxValue;
            decompressedInitialCapacity = int.MinValue;
            decryptedStream = new MemoryStream(0);
            decompressedStream = new MemoryStream(0);
            syncRoot = new object();
        }

        public CommandSerializer()
        {
            return;
        }

        #endregion

        #region Public methods

        #region Static methods

        internal static byte[] UnpackSynchronized(Stream stream)
        {
            byte[] result = default(byte[]);
            object lockObject = default(object);

            try
            {
                Monitor.Enter(lockObject = CommandSerializer.syncRoot);

                try
                {
                    result = CommandSerializer.UnpackCore(97L, stream);
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
                return result;
            }
            catch (Exception ex)
            {
                ClientHelper.AddLocals(ex, stream, result, lockObject);
                throw;
            }
        }

        internal static byte[] Unpack(long context, Stream stream)
        {
            byte[] comparingModel = default(byte[]);
            try
            {
                try
                {
                    comparingModel = CommandSerializer.UnpackSynchronized(stream);
                }
                catch (HostProtectionException)
                {
                    comparingModel = CommandSerializer.UnpackCore(97L, stream);
                }
                return comparingModel;
            }
            catch (Exception ex) { ClientHelper.AddLocals(ex, context, stream, comparingModel); throw; }
        }

        internal static byte[] UnpackCore(long context, Stream stream)
        {
            Stream dataStream = default(Stream);
            MemoryStream resultStream = default(MemoryStream);
            int headerIndex = default(int);
            ushort flags = default(ushort);
            DESCryptoServiceProvider cryptoAlg = default(DESCryptoServiceProvider);
            byte[] cryptoKey = default(byte[]);
            byte[] publicKeyToken = default(byte[]);
            bool full = default(bool);
            byte currentCode = default(byte);
            ICryptoTransform cryptoTransform = default(ICryptoTransform);
            int CI = default(int);
            byte[] buffer = default(byte[]);
            byte[] deflateBytes = default(byte[]);
            int range = default(int);
            int bytesRead = default(int);
            byte[] output = default(byte[]);
            DeflateStream generator = default(DeflateStream);
            int bufferLength = default(int);
            int bytesRead2 = default(int);
            byte[] Content = default(byte[]);
            byte[] bytes = default(byte[]);
            byte[] source = default(byte[]);
            int i = default(int);

            try
            {
                dataStream = stream;
                resultStream = null;
                for (headerIndex = 1; headerIndex < 4; headerIndex++)
                    stream.ReadByte();

                flags = (ushort)stream.ReadByte();
                flags = (ushort)~flags;

                if ((flags & 2) != 0)
                {
                    cryptoAlg = new DESCryptoServiceProvider();

                    // The key is stored in the data.
                    cryptoKey = new byte[8];
                    stream.Read(cryptoKey, 0, 8);
                    cryptoAlg.Key = cryptoKey;

                    // The initialization vector is stored in the data as well.
                    publicKeyToken = new byte[8];
                    stream.Read(publicKeyToken, 0, 8);
                    full = true;
                    source = publicKeyToken;
                    for (i = 0; i < source.Length; i++)
                    {
                        currentCode = source[i];
                        if (currentCode != 0)
                        {
                            full = false; break;
                        }
                    }
                    if (full)
                    {
                        // An empty vector falls back to the assembly's public key token.
                        publicKeyToken = CommandSerializer.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    }
                    cryptoAlg.IV = publicKeyToken;

                    if (CommandSerializer.decryptedStream == null)
                    {
                        if (CommandSerializer.decryptedInitialCapacity == int.MaxValue)
                            CommandSerializer.decryptedStream.Capacity = (int)stream.Length;
                        else
                            CommandSerializer.decryptedStream.Capacity = CommandSerializer.decryptedInitialCapacity;
                    }
                    CommandSerializer.decryptedStream.Position = 0L;
                    cryptoTransform = cryptoAlg.CreateDecryptor();
                    CI = cryptoTransform.InputBlockSize;
                    buffer = new byte[cryptoTransform.OutputBlockSize];
                    deflateBytes = new byte[cryptoTransform.InputBlockSize];

                    for (range = (int)stream.Position; (range + CI) < stream.Length; range += CI)
                    {
                        stream.Read(deflateBytes, 0, CI);
                        bytesRead = cryptoTransform.TransformBlock(deflateBytes, 0, CI, buffer, 0);
                        CommandSerializer.decryptedStream.Write(buffer, 0, bytesRead);
                    }
                    stream.Read(deflateBytes, 0, (int)(stream.Length - range));
                    output = cryptoTransform.TransformFinalBlock(deflateBytes, 0, (int)(stream.Length - range));
                    CommandSerializer.decryptedStream.Write(output, 0, output.Length);

                    // Prepare the dataStream for the next reader.
                    dataStream = CommandSerializer.decryptedStream;
                    dataStream.Position = 0L;
                    resultStream = CommandSerializer.decryptedStream;
                }

                if ((flags & 8) != 0)
                {
                    if (CommandSerializer.decompressedStream == null)
                    {
                        if (CommandSerializer.decompressedInitialCapacity == int.MinValue)
                            CommandSerializer.decompressedStream.Capacity = (int)dataStream.Length * 2;
                        else
                            CommandSerializer.decompressedStream.Capacity = CommandSerializer.decompressedInitialCapacity;
                    }
                    CommandSerializer.decompressedStream.Position = 0L;
                    generator = new DeflateStream(dataStream, CompressionMode.Decompress);

                    bufferLength = 1000;
                    Content = new byte[bufferLength];
                    do
                    {
                        bytesRead2 = generator.Read(Content, 0, bufferLength);
                        if (bytesRead2 > 0)
                        {
                            CommandSerializer.decompressedStream.Write(Content, 0, bytesRead2);
                        }
                    } while (bytesRead2 >= bufferLength);

                    resultStream = CommandSerializer.decompressedStream;
                }

                if (resultStream != null)
                {
                    return resultStream.ToArray();
                }

                bytes = new byte[
                      (int)(stream.Length - stream.Position)];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
            catch (Exception ex)
            {
                ClientHelper.AddLocals(ex, new object[]
                {
                    context, stream, dataStream, resultStream, headerIndex, flags, cryptoAlg, cryptoKey, publicKeyToken, full,
                    currentCode, cryptoTransform, CI, buffer, deflateBytes, range, bytesRead, output, generator, bufferLength,
                    bytesRead2, Content, bytes, source, i
                });
                throw;
            }
        }
        #endregion

        #region Private methods

        #region Static methods

        private static string GetAssemblyShortName(Assembly assembly)
        {
            string LegacyDisplayName = default(string); int CharPosition = default(int);

            try
            {
                LegacyDisplayName = assembly.FullName;

                CharPosition = LegacyDisplayName.IndexOf(',');

                if (CharPosition >= 0)
                    LegacyDisplayName = LegacyDisplayName.Substring(0, CharPosition);

                return LegacyDisplayName;
            }
            catch (Exception ex) { ClientHelper.AddLocals(ex, assembly, LegacyDisplayName, CharPosition); throw; }
        }

        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            string legcyDisplayName = default(string);
            int index = default(int);
            string number = default(string);
            long value = default(long);
            byte[] token = default(byte[]), result = default(byte[]);

            try
            {
                try
                {
                    legcyDisplayName = assembly.FullName;
                    index = legcyDisplayName.IndexOf("PublicKeyToken=");
                    if (index < 0)
                    {
                        index = legcyDisplayName.IndexOf("publickeytoken=");
                    }
                    if (index >= 0)
                    {
                        //skip past "PublicKeyToken=" and check for a null signature.
                        index += 15;
                        if (legcyDisplayName[index] == 'n' || legcyDisplayName[index] == 'N')
                        {
                            result = null;
                        }
                        else
                        {
                            //the display name holds the publicKeyToken in string format; convert it to a byte array.
                            number = legcyDisplayName.Substring(index, 16);  //16 is length of publicKeyToken in string format.
                            value = long.Parse(number, NumberStyles.HexNumber);
                            token = BitConverter.GetBytes(value);
                            Array.Reverse(token);
                            result = token;
                        }
                    }
                    else
                    {
                        result = null;
                    }
                }
                catch
                {
                    //ignore any problems with the displayname.
                    return null;
                }
                return result;
            }
            catch (Exception ex) { ClientHelper.AddLocals(ex, assembly, legcyDisplayName, index, number, value, token, result); throw; }
        }
        #endregion

        #endregion
        #endregion
    }
}
