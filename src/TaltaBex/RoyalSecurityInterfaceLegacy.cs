namespace TaltaBex
{
    using global::DallaRex.SecurityInterfaceLegacy.Desktop;
    using System.IO;
    using System.Security.Cryptography;

    public class RoyalSecurityInterfaceLegacy : RoyalSecurityInterfaceBase
    {
        private readonly string staticKey = ConnectionSet.IncreaseReference(78);

        /// <summary>
        /// Encrypt a string using the supplied key.
        /// </summary>
        /// <param name="decryptedValue">The string to encrypt</param>
        /// <param name="useStaticKey">True to use the static encryption password, false to use the supplied password.</param>
        /// <param name="passwordOrEmptyForStaticKey">Either the encryption password if useStaticKey is false or string.Empty if it is true</param>
        /// <returns>An encrypted string.</returns>
        public override string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (ToolboxQueue.IncreaseReference(decryptedValue))
            {
                return string.Empty;
            }

            string text = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(text);

            Rfc2898DeriveBytes rfc2898DeriveBytes = FunctionDesigner.IncreaseReference(text, AssemblyList.IncreaseReference(0));
            byte[] array = PcitureProvider.IncreaseReference(AddinConverter.IncreaseReference(), decryptedValue);
            using (MemoryStream memoryStream = DeviceSite.IncreaseReference())
            {
                using (CryptoStream cryptoStream = ToolbarCollection.IncreaseReference(memoryStream, XmlFileLoader.IncreaseReference(this.CreateRijndael(rfc2898DeriveBytes)), (CryptoStreamMode)AssemblyList.IncreaseReference(4)))
                {
                    TemplateToken.IncreaseReference(memoryStream, ContextSite.IncreaseReference(rfc2898DeriveBytes), AssemblyList.IncreaseReference(8), (int)OptionsToken.IncreaseReference(ContextSite.IncreaseReference(rfc2898DeriveBytes)));
                    TemplateToken.IncreaseReference(cryptoStream, array, AssemblyList.IncreaseReference(12), (int)OptionsToken.IncreaseReference(array));
                    AddinTree.IncreaseReference(cryptoStream);
                    return WindowSet.IncreaseReference(StubManager.IncreaseReference(memoryStream));
                }
            }
        }

        /// <summary>
        /// Encrypt an array of bytes using the supplied key.
        /// </summary>
        /// <param name="decryptedValue">The array of bytes you want encrypted.</param>
        /// <param name="useStaticKey">True to use the static encryption password, false to use the supplied password.</param>
        /// <param name="passwordOrEmptyForStaticKey">Either the encryption password if useStaticKey is false or string.Empty if it is true</param>
        /// <returns>The encrypted array of bytes.</returns>
        public override byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (decryptedValue == null || (int)OptionsToken.IncreaseReference(decryptedValue) == 0)
            {
                return decryptedValue;
            }

            string text = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(text);

            Rfc2898DeriveBytes rfc2898DeriveBytes = FunctionDesigner.IncreaseReference(text, AssemblyList.IncreaseReference(16));
            using (MemoryStream memoryStream = DeviceSite.IncreaseReference())
            {
                using (CryptoStream cryptoStream = ToolbarCollection.IncreaseReference(memoryStream, XmlFileLoader.IncreaseReference(this.CreateRijndael(rfc2898DeriveBytes)), (CryptoStreamMode)AssemblyList.IncreaseReference(20)))
                {
                    TemplateToken.IncreaseReference(memoryStream, ContextSite.IncreaseReference(rfc2898DeriveBytes), AssemblyList.IncreaseReference(24), (int)OptionsToken.IncreaseReference(ContextSite.IncreaseReference(rfc2898DeriveBytes)));
                    TemplateToken.IncreaseReference(cryptoStream, decryptedValue, AssemblyList.IncreaseReference(28), (int)OptionsToken.IncreaseReference(decryptedValue));
                    AddinTree.IncreaseReference(cryptoStream);
                    return StubManager.IncreaseReference(memoryStream);
                }
            }
        }

        /// <summary>
        /// Decrypt a string using the supplied key.
        /// </summary>
        /// <param name="encryptedValue">The encrypted string to decrypt.</param>
        /// <param name="useStaticKey">True to use the static encryption password, false to use the supplied password.</param>
        /// <param name="passwordOrEmptyForStaticKey">Either the encryption password if useStaticKey is false or string.Empty if it is true</param>
        /// <returns>The decrypted string.</returns>
        public override string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (ToolboxQueue.IncreaseReference(encryptedValue))
            {
                return string.Empty;
            }

            string text = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(text);

            byte[] array = this.GetEncryptedBytes(encryptedValue);
            using (MemoryStream memoryStream = DeviceSite.IncreaseReference())
            {
                using (CryptoStream cryptoStream = ToolbarCollection.IncreaseReference(memoryStream, OptionsList.IncreaseReference(this.CreateRijndael((DeriveBytes)DiskSet.IncreaseReference(text, this.GetSalt(array)))), (CryptoStreamMode)AssemblyList.IncreaseReference(32)))
                {
                    TemplateToken.IncreaseReference(cryptoStream, array, AssemblyList.IncreaseReference(36), (int)OptionsToken.IncreaseReference(array) - AssemblyList.IncreaseReference(40));
                    AddinTree.IncreaseReference(cryptoStream);
                    return DirectoryHelper.IncreaseReference(AddinConverter.IncreaseReference(), StubManager.IncreaseReference(memoryStream));
                }
            }
        }

        /// <summary>
        /// Decrypt an array of bytes using the supplied key.
        /// </summary>
        /// <param name="encryptedValue">The array of bytes you want decrypted.</param>
        /// <param name="useStaticKey">True to use the static encryption password, false to use the supplied password.</param>
        /// <param name="passwordOrEmptyForStaticKey">Either the encryption password if useStaticKey is false or string.Empty if it is true</param>
        /// <returns>The decrypted array of bytes.</returns>
        public override byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (encryptedValue == null || (int)OptionsToken.IncreaseReference(encryptedValue) == 0)
            {
                return encryptedValue;
            }

            string text = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(text);

            using (MemoryStream memoryStream = DeviceSite.IncreaseReference())
            {
                using (CryptoStream cryptoStream = ToolbarCollection.IncreaseReference(memoryStream, OptionsList.IncreaseReference(this.CreateRijndael((DeriveBytes)DiskSet.IncreaseReference(text, this.GetSalt(encryptedValue)))), (CryptoStreamMode)AssemblyList.IncreaseReference(44)))
                {
                    TemplateToken.IncreaseReference(cryptoStream, encryptedValue, AssemblyList.IncreaseReference(48), (int)OptionsToken.IncreaseReference(encryptedValue) - AssemblyList.IncreaseReference(52));
                    AddinTree.IncreaseReference(cryptoStream);
                    return StubManager.IncreaseReference(memoryStream);
                }
            }
        }

        /// <summary>
        /// Create a hex encoded hash of the supplied password.
        /// </summary>
        /// <param name="password">The password to create the hash for.</param>
        /// <param name="hash">Not used by this implementation.</param>
        /// <returns>The hex encoded password hash.</returns>
        public override string GetPasswordHash(string password, string hash = "")
        {
            if (password == null)
                password = string.Empty;
            byte[] bytes = PcitureProvider.IncreaseReference(AddinConverter.IncreaseReference(), password);
            return XmlFileManager.IncreaseReference(TextFileLoader.IncreaseReference(FunctionAttribute.IncreaseReference(GroupCollection.IncreaseReference(), bytes)), ConnectionSet.IncreaseReference(1), "");
        }

        /// <summary>
        /// Returns a bool to indicate if the password is valid
        /// </summary>
        /// <param name="document">The document containing the protection attributes to test</param>
        /// <param name="password">The password to test</param>
        /// <returns>A bool indicating if the password is valid</returns>
        public override bool VerifyPassword(DallaRex document, string password)
        {
            var passwordList = this.GetLegacyPasswordHash(password);
            var passwordHash = MemoryOptions.IncreaseReference(this, password, "");

            var passwordResult = LineSite.IncreaseReference(this, document);

            var result = AssemblyList.IncreaseReference(56) != 0;
            if (Pciture.IncreaseReference(PartitionInfo.IncreaseReference(document), passwordHash) || Pciture.IncreaseReference(PartitionInfo.IncreaseReference(document), passwordList))
            {
                result = StubTable.IncreaseReference(this, passwordResult, password);
            }

            if (result)
            {
                if (PathStream.IncreaseReference(PartitionInfo.IncreaseReference(document), passwordHash))
                {
                    StreamEventArgs.IncreaseReference(document, passwordHash);
                }
            }

            return result;
        }

        #region Private Methods
        private string GetEncryptionPassword(bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            string text = string.Empty;

            if (useStaticKey)
                text = this.staticKey;
            else if (passwordOrEmptyForStaticKey != null)
                text = passwordOrEmptyForStaticKey;

            return text;
        }

        private byte[] GetSalt(byte[] encryptedValue)
        {
            byte[] array = AssemblyInvoker.IncreaseReference(AssemblyList.IncreaseReference(60));
            for (int i = AssemblyList.IncreaseReference(64); i < (int)OptionsToken.IncreaseReference(array); i += AssemblyList.IncreaseReference(68))
            {
                array[i] = encryptedValue[i];
            }

            return array;
        }

        private byte[] GetEncryptedBytes(string encryptedValue)
        {
            byte[] array = WindowSerializer.IncreaseReference(encryptedValue);
            if (array.Length < AssemblyList.IncreaseReference(72))
            {
                throw PaneTable.IncreaseReference(ConnectionSet.IncreaseReference(4));
            }

            return array;
        }

        private void ValidatePassword(string password)
        {
            if (ToolboxQueue.IncreaseReference(password))
            {
                throw PaneTable.IncreaseReference(ConnectionSet.IncreaseReference(43));
            }
        }

        private Rijndael CreateRijndael(DeriveBytes password)
        {
            Rijndael rijndael = ServerConverter.IncreaseReference();

            global::DallaRex.SecurityInterfaceLegacy.Desktop.Directory.IncreaseReference(rijndael, PartitionProvider.IncreaseReference(password, AssemblyHelper.IncreaseReference(rijndael) / AssemblyList.IncreaseReference(76)));
            ConditionResolver.IncreaseReference(rijndael, PartitionProvider.IncreaseReference(password, NetworkQueue.IncreaseReference(rijndael) / AssemblyList.IncreaseReference(80)));
            return rijndael;
        }

        /// <summary>
        /// The legacy way of hashing a password, kept for downlevel compatibility.
        /// </summary>
        /// <param name="password"></param>
        /// <returns>A hex encoded hash of the supplied password.</returns>
        [System.Obsolete("Deprecated, only used for downlevel compatibility")]
        private string GetLegacyPasswordHash(string password)
        {
            if (password == null)
                password = string.Empty;
            byte[] buffer = PcitureProvider.IncreaseReference(PcitureStream.IncreaseReference(), password);
            return XmlFileManager.IncreaseReference(TextFileLoader.IncreaseReference(FunctionAttribute.IncreaseReference(GroupCollection.IncreaseReference(), buffer)), ConnectionSet.IncreaseReference(1), "");
        }

        #endregion
    }
}
