namespace TaltaBex.Example
{
    using System;
    using System.Text;

    /// <summary>
    /// Does the host program's part: creates the security interface and runs its four jobs.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Both arguments are required; with fewer the program prints usage and exits with code
            // 1.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: dotnet run --project example -- \"some text\" \"a password\"");
                return 1;
            }

            string text = args[0];
            string password = args[1];
            RoyalSecurityInterfaceLegacy security = new RoyalSecurityInterfaceLegacy();

            // Static-key mode is called with an empty password, while password mode rejects an
            // empty one.
            string withStaticKey = security.Encrypt(text, true, string.Empty);
            Console.WriteLine("static key: " + withStaticKey + " -> " + security.Decrypt(withStaticKey, true, string.Empty));

            string withPassword = security.Encrypt(text, false, password);
            Console.WriteLine("password: " + withPassword + " -> " + security.Decrypt(withPassword, false, password));

            // The encrypted bytes are printed as Base64 because they are not valid UTF-8 text.
            byte[] bytes = security.Encrypt(Encoding.UTF8.GetBytes(text), false, password);
            Console.WriteLine("bytes: " + Convert.ToBase64String(bytes) + " -> " + Encoding.UTF8.GetString(security.Decrypt(bytes, false, password)));

            Console.WriteLine("hash: " + security.GetPasswordHash(password));

            // A protected document carries the password hash plus a check value, which is the
            // password encrypted under itself.
            DallaRex document = new DallaRex { PasswordHash = security.GetPasswordHash(password), PasswordCheck = security.Encrypt(password, false, password) };
            Console.WriteLine("verify with the password: " + security.VerifyPassword(document, password));
            // Appending a character gives a password that must fail to verify.
            Console.WriteLine("verify with another: " + security.VerifyPassword(document, password + "x"));
            return 0;
        }
    }
}
