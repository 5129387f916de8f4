/*
 * Reads a packed byte payload from a stream. It skips three leading bytes and reads one flag byte
 * stored with its bits inverted. Depending on the flags, it DES-decrypts the rest using a key and
 * IV carried in the payload, inflates the data with Deflate, or does both, then returns the result
 * as an array. Decrypted and inflated bytes go into two static MemoryStreams that every call
 * reuses. Unpack and UnpackSynchronized serialize access to them with a shared lock, and Unpack
 * falls back to an unlocked call when the host forbids that lock. Methods other than the
 * constructors pass their locals to ClientHelper.AddLocals before rethrowing any exception.
 */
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
    /// <summary>
    /// All work happens in static members, and the instance constructor does nothing.
    /// </summary>
    internal sealed class CommandSerializer
    {
        #region Fields

        /// <summary>
        /// This is the lock taken by UnpackSynchronized, which keeps concurrent calls from writing
        /// into the two shared streams at once.
        /// </summary>
        private static readonly object syncRoot;
        private static readonly int decryptedInitialCapacity;
        private static readonly int decompressedInitialCapacity;
        /// <summary>
        /// This buffer is reused across calls, and each decryption rewinds it to offset 0 before
        /// writing. Its ToArray result is returned when the payload is encrypted but not
        /// compressed.
        /// </summary>
        private static readonly MemoryStream decryptedStream;
        private static readonly MemoryStream decompressedStream;

        #endregion

        #region Constructor

        static CommandSerializer()
        {
            decryptedStream = null;
            decompressedStream = null;
            // int.MaxValue and int.MinValue act as markers that UnpackCore compares against when
            // it picks a capacity.
            decryptedInitialCapacity = int.MaxValue;
            decompressedInitialCapacity = int.MinValue;
            // Both streams start with zero capacity and grow as UnpackCore writes to them.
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
                // lockObject is assigned inside the Enter call so the catch below can report which
                // object was locked.
                Monitor.Enter(lockObject = CommandSerializer.syncRoot);

                try
                {
                    result = CommandSerializer.UnpackCore(97L, stream);
                }
                finally
                {
                    // Exit runs in finally, so the lock is released even when UnpackCore throws
                    // and a bad payload does not block later callers.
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

        /// <summary>
        /// The context argument is only reported on failure, because the core call receives its own
        /// fixed value.
        /// </summary>
        internal static byte[] Unpack(long context, Stream stream)
        {
            byte[] result = default(byte[]);
            try
            {
                try
                {
                    result = CommandSerializer.UnpackSynchronized(stream);
                }
                catch (HostProtectionException)
                {
                    // If taking the lock raises HostProtectionException, the same unpacking runs
                    // again without the lock, still using the shared static streams.
                    result = CommandSerializer.UnpackCore(97L, stream);
                }
                return result;
            }
            catch (Exception ex) { ClientHelper.AddLocals(ex, context, stream, result); throw; }
        }

        internal static byte[] UnpackCore(long context, Stream stream)
        {
            Stream dataStream = default(Stream);
            MemoryStream resultStream = default(MemoryStream);
            int headerIndex = default(int);
            ushort flags = default(ushort);
            DESCryptoServiceProvider cryptoAlg = default(DESCryptoServiceProvider);
            byte[] cryptoKey = default(byte[]);
            byte[] iv = default(byte[]);
            bool allZero = default(bool);
            byte currentCode = default(byte);
            ICryptoTransform cryptoTransform = default(ICryptoTransform);
            int inputBlockSize = default(int);
            byte[] outputBlock = default(byte[]);
            byte[] inputBlock = default(byte[]);
            int position = default(int);
            int bytesRead = default(int);
            byte[] output = default(byte[]);
            DeflateStream deflateStream = default(DeflateStream);
            int bufferLength = default(int);
            int bytesRead2 = default(int);
            byte[] Content = default(byte[]);
            byte[] bytes = default(byte[]);
            int i = default(int);

            try
            {
                dataStream = stream;
                resultStream = null;
                // headerIndex runs through 1, 2 and 3, so exactly three header bytes are read and
                // discarded.
                for (headerIndex = 1; headerIndex < 4; headerIndex++)
                    stream.ReadByte();

                // The fourth byte holds the flags in complemented form. For example, a stored 0xF5
                // becomes 0xFF0A, which sets bits 2 and 8, so the payload is decrypted and then
                // inflated. At end of stream, ReadByte returns -1, which casts to 0xFFFF and
                // complements to 0, so neither step runs.
                flags = (ushort)stream.ReadByte();
                flags = (ushort)~flags;

                // Bit 2 selects DES decryption of everything after the flag byte.
                if ((flags & 2) != 0)
                {
                    cryptoAlg = new DESCryptoServiceProvider();

                    // The key is stored in the data.
                    cryptoKey = new byte[8];
                    // DES takes an 8-byte key, so the next 8 bytes are used unchanged.
                    stream.Read(cryptoKey, 0, 8);
                    cryptoAlg.Key = cryptoKey;

                    // The initialization vector is stored in the data as well.
                    iv = new byte[8];
                    stream.Read(iv, 0, 8);
                    allZero = true;
                    for (i = 0; i < iv.Length; i++)
                    {
                        currentCode = iv[i];
                        if (currentCode != 0)
                        {
                            allZero = false; break;
                        }
                    }
                    if (allZero)
                    {
                        // An empty vector falls back to the assembly's public key token.
                        iv = CommandSerializer.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    }
                    // A parsed token is always 8 bytes, which matches the DES block size the IV
                    // must have.
                    cryptoAlg.IV = iv;

                    if (CommandSerializer.decryptedStream == null)
                    {
                        if (CommandSerializer.decryptedInitialCapacity == int.MaxValue)
                            CommandSerializer.decryptedStream.Capacity = (int)stream.Length;
                        else
                            CommandSerializer.decryptedStream.Capacity = CommandSerializer.decryptedInitialCapacity;
                    }
                    // Writing starts at offset 0, so this call's output begins at the start of the
                    // shared buffer.
                    CommandSerializer.decryptedStream.Position = 0L;
                    cryptoTransform = cryptoAlg.CreateDecryptor();
                    inputBlockSize = cryptoTransform.InputBlockSize;
                    outputBlock = new byte[cryptoTransform.OutputBlockSize];
                    inputBlock = new byte[cryptoTransform.InputBlockSize];

                    // Every block except the last goes through TransformBlock, and the loop stops
                    // once a block or less remains. For example, with 8-byte DES blocks, a 44-byte
                    // stream and cipher text starting at 20, the blocks at 20 and 28 are
                    // transformed here and the 8 bytes at 36 are left for the final call.
                    for (position = (int)stream.Position; (position + inputBlockSize) < stream.Length; position += inputBlockSize)
                    {
                        stream.Read(inputBlock, 0, inputBlockSize);
                        // bytesRead can be smaller than the block, or zero, because a padded
                        // decryptor may hold back its latest block until the final call.
                        bytesRead = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                        CommandSerializer.decryptedStream.Write(outputBlock, 0, bytesRead);
                    }
                    stream.Read(inputBlock, 0, (int)(stream.Length - position));
                    // The remaining bytes go through TransformFinalBlock, which strips the
                    // padding, so output can be shorter than the bytes it covers.
                    output = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(stream.Length - position));
                    CommandSerializer.decryptedStream.Write(output, 0, output.Length);

                    // Prepare the dataStream for the next reader.
                    dataStream = CommandSerializer.decryptedStream;
                    // Rewinding lets the Deflate step read the decrypted bytes from their start
                    // instead of from the end left by the writes.
                    dataStream.Position = 0L;
                    resultStream = CommandSerializer.decryptedStream;
                }

                // Bit 8 selects Deflate decompression of dataStream. That is the decrypted buffer
                // when bit 2 was set, or otherwise the input stream right after the flag byte.
                if ((flags & 8) != 0)
                {
                    if (CommandSerializer.decompressedStream == null)
                    {
                        if (CommandSerializer.decompressedInitialCapacity == int.MinValue)
                            CommandSerializer.decompressedStream.Capacity = (int)dataStream.Length * 2;
                        else
                            CommandSerializer.decompressedStream.Capacity = CommandSerializer.decompressedInitialCapacity;
                    }
                    // Output is written from offset 0 of the shared buffer for each call.
                    CommandSerializer.decompressedStream.Position = 0L;
                    deflateStream = new DeflateStream(dataStream, CompressionMode.Decompress);

                    bufferLength = 1000;
                    Content = new byte[bufferLength];
                    // Data is read in 1000-byte chunks, and the loop ends after the first Read
                    // that returns fewer than 1000 bytes, including 0. If every Read fills what it
                    // can, a 2500-byte result arrives as 1000, 1000 and then 500.
                    do
                    {
                        bytesRead2 = deflateStream.Read(Content, 0, bufferLength);
                        if (bytesRead2 > 0)
                        {
                            CommandSerializer.decompressedStream.Write(Content, 0, bytesRead2);
                        }
                    } while (bytesRead2 >= bufferLength);

                    // When both bits are set, the inflated bytes replace the decrypted ones as the
                    // result.
                    resultStream = CommandSerializer.decompressedStream;
                }

                // resultStream stays null only when neither bit 2 nor bit 8 was set.
                if (resultStream != null)
                {
                    return resultStream.ToArray();
                }

                // With no flags, the payload is returned as stored: every byte from just past the
                // header bytes read above to the end of the stream.
                bytes = new byte[
                      (int)(stream.Length - stream.Position)];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
            catch (Exception ex)
            {
                // Every local goes to ClientHelper.AddLocals, and the bare throw then rethrows the
                // original exception with its stack trace intact.
                ClientHelper.AddLocals(ex, new object[]
                {
                    context, stream, dataStream, resultStream, headerIndex, flags, cryptoAlg, cryptoKey, iv, allZero,
                    currentCode, cryptoTransform, inputBlockSize, outputBlock, inputBlock, position, bytesRead, output, deflateStream, bufferLength,
                    bytesRead2, Content, bytes, i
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

        /// <summary>
        /// Reads the public key token from the assembly's display name rather than its metadata. It
        /// returns null when the name has no token or the token is written as null.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            string legacyDisplayName = default(string);
            int index = default(int);
            string number = default(string);
            long value = default(long);
            byte[] token = default(byte[]), result = default(byte[]);

            try
            {
                // The inner catch turns any parsing failure, such as fewer than 16 characters
                // after the marker, into a null result.
                try
                {
                    legacyDisplayName = assembly.FullName;
                    // The case-sensitive spelling is tried first, then the all-lowercase one.
                    index = legacyDisplayName.IndexOf("PublicKeyToken=");
                    if (index < 0)
                    {
                        index = legacyDisplayName.IndexOf("publickeytoken=");
                    }
                    if (index >= 0)
                    {
                        //skip past "PublicKeyToken=" and check for a null signature.
                        index += 15;
                        // 15 is the length of the marker text, so index now points at the token's
                        // first character, and a value starting with n is treated as null.
                        if (legacyDisplayName[index] == 'n' || legacyDisplayName[index] == 'N')
                        {
                            result = null;
                        }
                        else
                        {
                            //the display name holds the publicKeyToken in string format; convert it to a byte array.
                            number = legacyDisplayName.Substring(index, 16);  //16 is length of publicKeyToken in string format.
                            // Parsing the 16 hex characters gives one 64-bit value, and GetBytes
                            // returns it in machine byte order. On little-endian machines the
                            // reverse restores the written order, so "0123456789abcdef" yields the
                            // bytes 01 23 45 67 89 AB CD EF.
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
            catch (Exception ex) { ClientHelper.AddLocals(ex, assembly, legacyDisplayName, index, number, value, token, result); throw; }
        }
        #endregion

        #endregion
        #endregion
    }
}
