/*
 * Turns a clear value into an encrypted Base64 string, and back, using a key taken from the MD5
 * hash of a password. Encryption pads the text with null characters to a block length, appends the
 * MD5 of the padded text as a 16-byte control, and AES-encrypts the lot in ECB mode. Decryption
 * reverses this, checks the control against a fresh hash, logs whether they match, and strips the
 * padding. Both directions need the same password to rebuild the same 16-byte key.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Mivatix.Slingshot.Configurator
{
    class MsciEncryption
    {
        private static byte[] GetHash(string input)
        {
            // The 16-byte MD5 digest serves both as the AES key and as the control block appended
            // to the message.
            var md5 = MD5.Create();
            var inputBytes = Encoding.UTF8.GetBytes(input);
            return md5.ComputeHash(inputBytes);
        }

        private static string AddPadding(string input)
        {
            var charsToPad = CharactersToPad(input);
            var charsToAdd = charsToPad - input.Length;
            // For example, a 5-character input gets a target of 16 and so 11 null characters. At
            // 4096 characters or more the target is 0, the count is negative and nothing is added.
            for (var i = 0; i < charsToAdd; i++)
            {
                input += (char)0;
            }

            return input;
        }

        private static int CharactersToPad(string input)
        {
            int[] blockLengths = { 16, 32, 64, 128, 256, 512, 1024, 2048, 4096 };
            // The comparison is strict, so a 16-character input moves up to 32 rather than staying
            // at 16.
            return blockLengths.FirstOrDefault(bit => input.Length < bit);
        }

        public static string AesMd5Encrypt(string password, string clearValue)
        {
            var key = GetHash(password);

            clearValue = AddPadding(clearValue);

            var hashedRequest = GetHash(clearValue);
            var stringBytes = Encoding.UTF8.GetBytes(clearValue);

            // Layout is padded text bytes followed by the 16 hash bytes; decryption depends on the
            // hash being last.
            var encryptedRequest = new byte[stringBytes.Length + hashedRequest.Length];
            Buffer.BlockCopy(stringBytes, 0, encryptedRequest, 0, stringBytes.Length);
            Buffer.BlockCopy(hashedRequest, 0, encryptedRequest, stringBytes.Length, hashedRequest.Length);

            string encryptedBase64;

            using (var rijndael = new RijndaelManaged())
            {
                rijndael.Key = key;
                rijndael.Mode = CipherMode.ECB;

                rijndael.BlockSize = 128;
                // Zero padding fills out any partial final block, so the cipher text is always a
                // whole number of 16-byte blocks.
                rijndael.Padding = PaddingMode.Zeros;
                var encryptor = rijndael.CreateEncryptor(rijndael.Key, null);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        using (var bw = new BinaryWriter(cs))
                        {
                            bw.Write(encryptedRequest);
                        }
                        // Read only after the writer is disposed, because that disposes the
                        // CryptoStream and flushes the final block into the MemoryStream.
                        encryptedBase64 = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            return encryptedBase64;
        }

        public static string AesMd5Decrypt(string password, string encryptedPassword)
        {
            var key = GetHash(password);
            var encryptedRequest = Convert.FromBase64String(encryptedPassword);
            byte[] decryptedRequest; 

            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Key = key;
                rijndael.Mode = CipherMode.ECB;

                rijndael.BlockSize = 128;
                rijndael.Padding = PaddingMode.Zeros;
                var decryptor = rijndael.CreateDecryptor(rijndael.Key, null);

                
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                    {
                        using (var bw = new BinaryWriter(cs))
                        {
                            bw.Write(encryptedRequest);
                        }
                        decryptedRequest = ms.ToArray();
                    }
                }
            }
            // Treats the final 16 bytes as the control. This split lines up when the padded text
            // encodes to a multiple of 16 bytes, as it does with single-byte characters.
            var decodedPassword = Encoding.UTF8.GetString(decryptedRequest, 0, decryptedRequest.Length - 16);
            var control = decryptedRequest.Skip(decryptedRequest.Length - 16);
            var hash = GetHash(decodedPassword);
            if (control.SequenceEqual(hash))
            {
                SlingshotManager.LogResponse("[" + MethodBase.GetCurrentMethod().Name + "]: Decrypted hash and control has matches");
            }
            else
            {
                // A mismatch is only logged; the decoded text is still returned.
                SlingshotManager.LogResponse("[" + MethodBase.GetCurrentMethod().Name + "]: Decrypted hash and control DO NOT MATCH", true);
            }

            // Removes the null characters that AddPadding appended.
            return decodedPassword.TrimEnd((char)0);
        }
    }
}
