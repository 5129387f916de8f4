namespace TaltaBex.Tests
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Xunit;

    public class RoyalSecurityInterfaceLegacyTests
    {
        private readonly RoyalSecurityInterfaceLegacy security = new RoyalSecurityInterfaceLegacy();

        private DallaRex Protect(string password)
        {
            return new DallaRex { PasswordHash = security.GetPasswordHash(password), PasswordCheck = security.Encrypt(password, false, password) };
        }

        [Theory]
        [InlineData(true, "")]
        [InlineData(false, "secret")]
        public void StringComesBackFromDecrypt(bool useStaticKey, string password)
        {
            string encrypted = security.Encrypt("some text", useStaticKey, password);

            // This guards against an implementation that returns its input unchanged.
            Assert.NotEqual("some text", encrypted);
            Assert.Equal("some text", security.Decrypt(encrypted, useStaticKey, password));
        }

        [Theory]
        [InlineData(true, "")]
        [InlineData(false, "secret")]
        public void BytesComeBackFromDecrypt(bool useStaticKey, string password)
        {
            byte[] data = { 1, 2, 3, 250 };
            byte[] encrypted = security.Encrypt(data, useStaticKey, password);

            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, security.Decrypt(encrypted, useStaticKey, password));
        }

        [Fact]
        public void PasswordHashIsHexOfHashOfUtf8Bytes()
        {
            // Convert.ToHexString gives uppercase hex. The non-ASCII character makes the UTF-8
            // bytes differ from other encodings. A null password must hash like an empty one.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("pässword"))), security.GetPasswordHash("pässword"));
            Assert.Equal(security.GetPasswordHash(""), security.GetPasswordHash(null));
        }

        [Fact]
        public void ProtectedDocumentVerifiesOnlyWithItsPassword()
        {
            DallaRex document = Protect("secret");

            Assert.True(security.VerifyPassword(document, "secret"));
            Assert.False(security.VerifyPassword(document, "other"));
        }

        [Fact]
        public void LegacyHashVerifiesAndIsReplacedByCurrentHash()
        {
            DallaRex document = Protect("secret");
            // This is the older form: SHA-256 of the UTF-16LE bytes instead of UTF-8. Verifying
            // must accept it and rewrite PasswordHash to the current form.
            document.PasswordHash = Convert.ToHexString(SHA256.HashData(Encoding.Unicode.GetBytes("secret")));

            Assert.True(security.VerifyPassword(document, "secret"));
            Assert.Equal(security.GetPasswordHash("secret"), document.PasswordHash);
        }

        [Fact]
        public void CheckMadeWithAnotherPasswordDoesNotVerify()
        {
            DallaRex document = Protect("secret");
            // The hash still matches "secret", so only the check value can make verification fail.
            document.PasswordCheck = security.Encrypt("other", false, "other");

            Assert.False(security.VerifyPassword(document, "secret"));
        }

        [Fact]
        public void WrongPasswordDoesNotGiveBackTheText()
        {
            string encrypted = security.Encrypt("some text", false, "secret");

            // A wrong key may throw CryptographicException or return other text. Both pass, but
            // any other exception fails the test.
            try
            {
                Assert.NotEqual("some text", security.Decrypt(encrypted, false, "other"));
            }
            catch (CryptographicException)
            {
            }
        }

        [Fact]
        public void EmptyInputsAndBadArguments()
        {
            // Null or empty strings give "", null arrays give null, and empty arrays stay empty.
            Assert.Equal("", security.Encrypt((string)null, false, "secret"));
            Assert.Equal("", security.Encrypt("", false, "secret"));
            Assert.Null(security.Encrypt((byte[])null, false, "secret"));
            Assert.Empty(security.Encrypt(new byte[0], false, "secret"));
            Assert.Throws<ArgumentException>(() => security.Encrypt("some text", false, ""));
            // Fifteen bytes decode fine as Base64 but must still be rejected as ciphertext.
            Assert.Throws<ArgumentException>(() => security.Decrypt(Convert.ToBase64String(new byte[15]), false, "secret"));
        }
    }
}
