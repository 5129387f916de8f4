// Stand-in for the host program's type: the base class that the host loads security interfaces through.
namespace TaltaBex
{
    public abstract class RoyalSecurityInterfaceBase
    {
        public abstract string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string GetPasswordHash(string password, string hash = "");

        public abstract bool VerifyPassword(DallaRex document, string password);

        public string GetPasswordCheck(DallaRex document)
        {
            return document.PasswordCheck;
        }

        public bool IsPasswordCheckValid(string passwordCheck, string password)
        {
            try
            {
                return this.Decrypt(passwordCheck, false, password) == password;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
