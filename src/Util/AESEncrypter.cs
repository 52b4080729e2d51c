/*
 * AES helpers for text that use a caller-supplied key and IV with AesManaged's default CBC mode
 * and PKCS7 padding. Encrypt writes the string through a StreamWriter, which uses UTF-8, into a
 * CryptoStream, and Decrypt reverses this, so a string comes back from Decrypt only when the same
 * key and IV are used for both.
 */
using System.IO;
using System.Security.Cryptography;

namespace RtgsFileProcessor.Util
{
    public class AESEncrypter
    {
        /// <summary>
        /// Encrypts a string using AES
        /// </summary>
        public static byte[] Encrypt(string plainText, byte[] Key, byte[] IV)
        {
            byte[] encrypted;

            using (AesManaged aesAlg = new AesManaged())
            {
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(Key, IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // ToArray comes after the writer is disposed, which closes the
                        // CryptoStream and flushes the final padded block; read any earlier, the
                        // last block would be missing. The output is a multiple of 16 bytes: 5
                        // ASCII characters give 16 bytes, and 16 characters give 32.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return encrypted;
        }

        /// <summary>
        /// Decrypts an AES EncryptedData to the original string
        /// </summary>
        public static string Decrypt(byte[] cipherText, byte[] Key, byte[] IV)
        {
            string plaintext = null;

            using (AesManaged aesAlg = new AesManaged())
            {
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(Key, IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // A wrong key or IV, or damaged input, usually fails the padding check
                            // here with a CryptographicException.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
    }
}
