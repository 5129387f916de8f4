#region Using directives

using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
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
            decryptedStream = SymbolService.reason;
            decompressedStream = SymbolService.reason;
            decryptedInitialCapacity = int.MaxValue;
            decompressedInitialCapacity = int.MinValue;
            decryptedStream = FormToken.IncreaseReference(0);
            decompressedStream = FormToken.IncreaseReference(0);
            syncRoot = ContextSet.IncreaseReference();
        }

        public CommandSerializer()
        {
            return;
        }

        #endregion

        #region Public methods

        #region Static methods

        internal static byte[] IncreaseReference(Stream stream)
        {
            byte[] result = default(byte[]);
            object lockObject = default(object);

            try
            {
                PaneLoader.IncreaseReference(lockObject = CommandSerializer.syncRoot);

                try
                {
                    result = CommandSerializer.ListSymbol(97L, stream);
                }
                finally
                {
                    ProjectToken.IncreaseReference(lockObject);
                }
                return result;
            }
            catch (Exception ex)
            {
                ClientHelper.ListSymbol(ex, stream, result, lockObject);
                throw;
            }
        }

        internal static byte[] IncreaseReference(long context, Stream stream)
        {
            byte[] comparingModel = default(byte[]);
            try
            {
                try
                {
                    comparingModel = CommandSerializer.IncreaseReference(stream);
                }
                catch (HostProtectionException)
                {
                    comparingModel = CommandSerializer.ListSymbol(97L, stream);
                }
                return comparingModel;
            }
            catch (Exception ex) { ClientHelper.ListSymbol(ex, context, stream, comparingModel); throw; }
        }

        internal static byte[] ListSymbol(long context, Stream stream)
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
                resultStream = SymbolService.reason;
                for (headerIndex = 1; headerIndex < 4; headerIndex++)
                    MemoryFactory.IncreaseReference(stream);

                flags = (ushort)MemoryFactory.IncreaseReference(stream);
                flags = (ushort)~flags;

                if ((flags & 2) != 0)
                {
                    cryptoAlg = DomainSet.IncreaseReference();

                    // The key is stored in the data.
                    cryptoKey = AssemblyInvoker.IncreaseReference(8);
                    PageInvoker.IncreaseReference(stream, cryptoKey, 0, 8);
                    Directory.IncreaseReference(cryptoAlg, cryptoKey);

                    // The initialization vector is stored in the data as well.
                    publicKeyToken = AssemblyInvoker.IncreaseReference(8);
                    PageInvoker.IncreaseReference(stream, publicKeyToken, 0, 8);
                    full = true;
                    source = publicKeyToken;
                    for (i = 0; i < (int)OptionsToken.IncreaseReference(source); i++)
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
                        publicKeyToken = CommandSerializer.GetPublicKeyToken(DriveOptions.IncreaseReference());
                    }
                    ConditionResolver.IncreaseReference(cryptoAlg, publicKeyToken);

                    if (CommandSerializer.decryptedStream == null)
                    {
                        if (CommandSerializer.decryptedInitialCapacity == int.MaxValue)
                            GroupSet.IncreaseReference(CommandSerializer.decryptedStream, (int)PcitureToken.IncreaseReference(stream));
                        else
                            GroupSet.IncreaseReference(CommandSerializer.decryptedStream, CommandSerializer.decryptedInitialCapacity);
                    }
                    PaneToken.IncreaseReference(CommandSerializer.decryptedStream, 0L);
                    cryptoTransform = OptionsList.IncreaseReference(cryptoAlg);
                    CI = FormSettings.IncreaseReference(cryptoTransform);
                    BookmarkService.IncreaseReference(cryptoTransform);
                    buffer = AssemblyInvoker.IncreaseReference(BookmarkService.IncreaseReference(cryptoTransform));
                    deflateBytes = AssemblyInvoker.IncreaseReference(FormSettings.IncreaseReference(cryptoTransform));

                    for (range = (int)PackageResolver.IncreaseReference(stream); (range + CI) < PcitureToken.IncreaseReference(stream); range += CI)
                    {
                        PageInvoker.IncreaseReference(stream, deflateBytes, 0, CI);
                        bytesRead = StoreEventArgs.IncreaseReference(cryptoTransform, deflateBytes, 0, CI, buffer, 0);
                        TemplateToken.IncreaseReference(CommandSerializer.decryptedStream, buffer, 0, bytesRead);
                    }
                    PageInvoker.IncreaseReference(stream, deflateBytes, 0, (int)(PcitureToken.IncreaseReference(stream) - range));
                    output = ActivityToken.IncreaseReference(cryptoTransform, deflateBytes, 0, (int)(PcitureToken.IncreaseReference(stream) - range));
                    TemplateToken.IncreaseReference(CommandSerializer.decryptedStream, output, 0, (int)OptionsToken.IncreaseReference(output));

                    // Prepare the dataStream for the next reader.
                    dataStream = CommandSerializer.decryptedStream;
                    PaneToken.IncreaseReference(dataStream, 0L);
                    resultStream = CommandSerializer.decryptedStream;
                }

                if ((flags & 8) != 0)
                {
                    if (CommandSerializer.decompressedStream == null)
                    {
                        if (CommandSerializer.decompressedInitialCapacity == int.MinValue)
                            GroupSet.IncreaseReference(CommandSerializer.decompressedStream, (int)PcitureToken.IncreaseReference(dataStream) * 2);
                        else
                            GroupSet.IncreaseReference(CommandSerializer.decompressedStream, CommandSerializer.decompressedInitialCapacity);
                    }
                    PaneToken.IncreaseReference(CommandSerializer.decompressedStream, 0L);
                    generator = IconResolver.IncreaseReference(dataStream, CompressionMode.Decompress);

                    bufferLength = 1000;
                    Content = AssemblyInvoker.IncreaseReference(bufferLength);
                    do
                    {
                        bytesRead2 = PageInvoker.IncreaseReference(generator, Content, 0, bufferLength);
                        if (bytesRead2 > 0)
                        {
                            TemplateToken.IncreaseReference(CommandSerializer.decompressedStream, Content, 0, bytesRead2);
                        }
                    } while (bytesRead2 >= bufferLength);

                    resultStream = CommandSerializer.decompressedStream;
                }

                if (resultStream != null)
                {
                    return StubManager.IncreaseReference(resultStream);
                }

                bytes = AssemblyInvoker.IncreaseReference(
                      (int)(PcitureToken.IncreaseReference(stream) - PackageResolver.IncreaseReference(stream)));
                PageInvoker.IncreaseReference(stream, bytes, 0, (int)OptionsToken.IncreaseReference(bytes));
                return bytes;
            }
            catch (Exception ex)
            {
                ClientHelper.IncreaseReference(ex, new object[]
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
                LegacyDisplayName = ClientEventArgs.IncreaseReference(assembly);

                CharPosition = ProcessLoader.IncreaseReference(LegacyDisplayName, ',');

                if (CharPosition >= 0)
                    LegacyDisplayName = ContextService.IncreaseReference(LegacyDisplayName, 0, CharPosition);

                return LegacyDisplayName;
            }
            catch (Exception ex) { ClientHelper.ListSymbol(ex, assembly, LegacyDisplayName, CharPosition); throw; }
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
                    legcyDisplayName = ClientEventArgs.IncreaseReference(assembly);
                    index = Bookmark.IncreaseReference(legcyDisplayName, "PublicKeyToken=");
                    if (index < 0)
                    {
                        index = Bookmark.IncreaseReference(legcyDisplayName, "publickeytoken=");
                    }
                    if (index >= 0)
                    {
                        //skip past "PublicKeyToken=" and check for a null signature.
                        index += 15;
                        if (OutlineFactory.IncreaseReference(legcyDisplayName, index) == 'n' || OutlineFactory.IncreaseReference(legcyDisplayName, index) == 'N')
                        {
                            result = DockingPaneHelper.reason;
                        }
                        else
                        {
                            //the display name holds the publicKeyToken in string format; convert it to a byte array.
                            number = ContextService.IncreaseReference(legcyDisplayName, index, 16);  //16 is length of publicKeyToken in string format.
                            value = DialogLoader.IncreaseReference(number, NumberStyles.HexNumber);
                            token = ConditionOptions.IncreaseReference(value);
                            PaneSerializer.IncreaseReference(token);
                            result = token;
                        }
                    }
                    else
                    {
                        result = DockingPaneHelper.reason;
                    }
                }
                catch
                {
                    //ignore any problems with the displayname.
                    return DockingPaneHelper.reason;
                }
                return result;
            }
            catch (Exception ex) { ClientHelper.ExitToolbox(ex, assembly, legcyDisplayName, index, number, value, token, result); throw; }
        }
        #endregion

        #endregion
        #endregion
    }
}
