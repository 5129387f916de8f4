namespace TaltaBex
{
    using global::DallaRex.SecurityInterfaceLegacy.Desktop;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class RoyalSecurityInterfaceLegacy : RoyalSecurityInterfaceBase
    {
        /// <summary>
        /// Used instead of the caller's password whenever useStaticKey is true.
        /// </summary>
        private readonly string staticKey = ConnectionSet.ReadString(78);

        /// <summary>
        /// Encrypt a string using the supplied key.
        /// </summary>
        /// <param name="decryptedValue">The string to encrypt</param>
        /// <param name="useStaticKey">True to use the static encryption password, false to use the supplied password.</param>
        /// <param name="passwordOrEmptyForStaticKey">Either the encryption password if useStaticKey is false or string.Empty if it is true</param>
        /// <returns>An encrypted string.</returns>
        public override string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            // Empty input returns before the password is checked, so an empty value never throws,
            // even with an empty password.
            if (string.IsNullOrEmpty(decryptedValue))
            {
                return string.Empty;
            }

            string password = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(password);

            // The int overload generates a new random salt, so the same plaintext and password
            // give different output on each call.
            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, AssemblyList.ReadInt32(0));
            byte[] decryptedBytes = Encoding.UTF8.GetBytes(decryptedValue);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, this.CreateRijndael(rfc2898DeriveBytes).CreateEncryptor(), (CryptoStreamMode)AssemblyList.ReadInt32(4)))
                {
                    // The salt goes straight into memoryStream, unencrypted, and ahead of the
                    // ciphertext. It must be written before CryptoStream pushes any block into the
                    // same stream, or the layout breaks for Decrypt.
                    memoryStream.Write(rfc2898DeriveBytes.Salt, AssemblyList.ReadInt32(8), rfc2898DeriveBytes.Salt.Length);
                    cryptoStream.Write(decryptedBytes, AssemblyList.ReadInt32(12), decryptedBytes.Length);
                    // Writes the last padded block. Without it the output is truncated and cannot
                    // be decrypted.
                    cryptoStream.FlushFinalBlock();
                    return Convert.ToBase64String(memoryStream.ToArray());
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
            // Null is returned as null, and an empty array is returned as the same instance
            // without being encrypted.
            if (decryptedValue == null || decryptedValue.Length == 0)
            {
                return decryptedValue;
            }

            string password = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(password);

            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, AssemblyList.ReadInt32(16));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, this.CreateRijndael(rfc2898DeriveBytes).CreateEncryptor(), (CryptoStreamMode)AssemblyList.ReadInt32(20)))
                {
                    memoryStream.Write(rfc2898DeriveBytes.Salt, AssemblyList.ReadInt32(24), rfc2898DeriveBytes.Salt.Length);
                    cryptoStream.Write(decryptedValue, AssemblyList.ReadInt32(28), decryptedValue.Length);
                    cryptoStream.FlushFinalBlock();
                    return memoryStream.ToArray();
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
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return string.Empty;
            }

            string password = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(password);

            // Rejects input that is not valid Base64 (FormatException) or too short, before any
            // salt is read from it.
            byte[] encryptedBytes = this.GetEncryptedBytes(encryptedValue);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The salt is taken from the front of the data, and key and IV come from
                // CreateRijndael in the same order as in Encrypt. A wrong password or altered data
                // can make FlushFinalBlock throw CryptographicException.
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, this.CreateRijndael(new Rfc2898DeriveBytes(password, this.GetSalt(encryptedBytes))).CreateDecryptor(), (CryptoStreamMode)AssemblyList.ReadInt32(32)))
                {
                    cryptoStream.Write(encryptedBytes, AssemblyList.ReadInt32(36), encryptedBytes.Length - AssemblyList.ReadInt32(40));
                    cryptoStream.FlushFinalBlock();
                    return Encoding.UTF8.GetString(memoryStream.ToArray());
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
            // Unlike the string overload, this path does no length check before GetSalt reads from
            // the array.
            if (encryptedValue == null || encryptedValue.Length == 0)
            {
                return encryptedValue;
            }

            string password = this.GetEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);

            this.ValidatePassword(password);

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, this.CreateRijndael(new Rfc2898DeriveBytes(password, this.GetSalt(encryptedValue))).CreateDecryptor(), (CryptoStreamMode)AssemblyList.ReadInt32(44)))
                {
                    cryptoStream.Write(encryptedValue, AssemblyList.ReadInt32(48), encryptedValue.Length - AssemblyList.ReadInt32(52));
                    cryptoStream.FlushFinalBlock();
                    return memoryStream.ToArray();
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
            byte[] bytes = Encoding.UTF8.GetBytes(password);
            // Null and "" hash the same. The hash uses UTF-8 bytes, and BitConverter.ToString
            // yields uppercase hex pairs (32 bytes become 64 digits) before the Replace.
            return BitConverter.ToString(SHA256.Create().ComputeHash(bytes)).Replace(ConnectionSet.ReadString(1), "");
        }

        /// <summary>
        /// Returns a bool to indicate if the password is valid
        /// </summary>
        /// <param name="document">The document containing the protection attributes to test</param>
        /// <param name="password">The password to test</param>
        /// <returns>A bool indicating if the password is valid</returns>
        public override bool VerifyPassword(DallaRex document, string password)
        {
            // Both hash forms are computed because a stored hash may come from either encoding.
            var legacyPasswordHash = this.GetLegacyPasswordHash(password);
            var passwordHash = this.GetPasswordHash(password, "");

            // Read before the stored hash can be changed below.
            var passwordCheck = this.GetPasswordCheck(document);

            // If neither hash matches, the result keeps this initial value and
            // IsPasswordCheckValid is not called.
            var result = AssemblyList.ReadInt32(56) != 0;
            if (document.PasswordHash == passwordHash || document.PasswordHash == legacyPasswordHash)
            {
                result = this.IsPasswordCheckValid(passwordCheck, password);
            }

            if (result)
            {
                // On success, a legacy hash is replaced with the UTF-8 form, which changes the
                // document passed in.
                if (document.PasswordHash != passwordHash)
                {
                    document.PasswordHash = passwordHash;
                }
            }

            return result;
        }

        #region Private Methods
        private string GetEncryptionPassword(bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            string password = string.Empty;

            // With useStaticKey set, the supplied password is ignored. A null password becomes
            // empty, which ValidatePassword then rejects.
            if (useStaticKey)
                password = this.staticKey;
            else if (passwordOrEmptyForStaticKey != null)
                password = passwordOrEmptyForStaticKey;

            return password;
        }

        private byte[] GetSalt(byte[] encryptedValue)
        {
            byte[] salt = new byte[AssemblyList.ReadInt32(60)];
            // Copies bytes from the start of the encrypted data. The array must hold at least
            // salt.Length bytes, or indexing throws.
            for (int i = AssemblyList.ReadInt32(64); i < salt.Length; i += AssemblyList.ReadInt32(68))
            {
                salt[i] = encryptedValue[i];
            }

            return salt;
        }

        private byte[] GetEncryptedBytes(string encryptedValue)
        {
            byte[] encryptedBytes = Convert.FromBase64String(encryptedValue);
            if (encryptedBytes.Length < AssemblyList.ReadInt32(72))
            {
                throw new ArgumentException(ConnectionSet.ReadString(4));
            }

            return encryptedBytes;
        }

        private void ValidatePassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException(ConnectionSet.ReadString(43));
            }
        }

        private Rijndael CreateRijndael(DeriveBytes password)
        {
            Rijndael rijndael = Rijndael.Create();

            // DeriveBytes returns successive bytes, so the Key must be taken before the IV.
            // Swapping them changes both values and breaks decryption of existing data.
            rijndael.Key = password.GetBytes(rijndael.KeySize / AssemblyList.ReadInt32(76));
            rijndael.IV = password.GetBytes(rijndael.BlockSize / AssemblyList.ReadInt32(80));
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
            // Encoding.Unicode is UTF-16LE, so even ASCII passwords hash differently from
            // GetPasswordHash, which uses UTF-8.
            byte[] buffer = Encoding.Unicode.GetBytes(password);
            return BitConverter.ToString(SHA256.Create().ComputeHash(buffer)).Replace(ConnectionSet.ReadString(1), "");
        }

        #endregion
    }
}
