/*
 * Encrypts a string to Base64 and back with Rijndael, deriving key and IV from a constant password
 * and salt through PasswordDeriveBytes. Text is taken as UTF-16 (Encoding.Unicode), so a round
 * trip returns the original only while constants and encoding match on both sides.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Mars.inPhoto.Core.Protection
{
    public static class CryptServices
    {
        #region Public Mathods

        private static readonly byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        const string password = "PASSWORD_PLACEHOLDER";

        public static string Encrypt(string inText)
        {
            using (var pdb = new PasswordDeriveBytes(password, salt))
            using (var alg = Rijndael.Create())
            {
                // The key must be read before the IV: both come from one derived byte stream, and
                // Decrypt reads them in the same order to get the same pair.
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                var encryptor = alg.CreateEncryptor();

                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.Unicode.GetBytes(inText);
                    try
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        cs.FlushFinalBlock();

                        return Convert.ToBase64String(ms.ToArray());
                    }
                    catch
                    {
                        // Any failure while writing or finishing encryption returns an empty
                        // string instead of throwing.
                        return string.Empty;
                    }
                }
            }
        }

        public static string Decrypt(string inData)
        {
            if (string.IsNullOrEmpty(inData))
                return string.Empty;

            using (var pdb = new PasswordDeriveBytes(password, salt))
            using (var alg = Rijndael.Create())
            {
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                var decryptor = alg.CreateDecryptor();

                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                {
                    // Invalid Base64 throws FormatException here, outside the try; only decryption
                    // errors such as bad padding return "WRONG".
                    byte[] bytes = Convert.FromBase64String(inData);
                    try
                    {
                        cs.Write(bytes, 0, bytes.Length);
                        cs.FlushFinalBlock();

                        return Encoding.Unicode.GetString(ms.ToArray());
                    }
                    catch
                    {
                        return "WRONG";
                    }
                }
            }
        }
        #endregion

    }
}
