using System;
using System.Security.Cryptography;
using System.Text;

namespace torlaNia.Crypto
{
    /// <summary>
    /// Encrypts the host passwords for hosts.xml with Rijndael (AES), key and IV derived from a
    /// fixed pass phrase. Decrypt throws on text that is not its cipher.
    /// </summary>
    public static class RijndaelSimple
    {
        static readonly byte[] Salt = Encoding.ASCII.GetBytes("torlaNia.Hostlist");

        static Rijndael Create()
        {
            Rijndael rijndael = Rijndael.Create();
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes("Host password", Salt, 1000))
            {
                rijndael.Key = key.GetBytes(32);
                rijndael.IV = key.GetBytes(16);
            }
            return rijndael;
        }

        // clear text in, Base64 out
        public static string Encrypt(string clear)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(clear);
            using (Rijndael rijndael = Create())
            using (ICryptoTransform encryptor = rijndael.CreateEncryptor())
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
        }

        // Base64 in, clear text out; throws FormatException or CryptographicException otherwise
        public static string Decrypt(string cipher)
        {
            byte[] bytes = Convert.FromBase64String(cipher);
            using (Rijndael rijndael = Create())
            using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }
}
