/*
 * Encrypts and decrypts text with AES, using a key derived from a key string by Rfc2898DeriveBytes
 * with 1000 iterations and the constant salt below. Encryption writes a fresh random IV and then
 * the cipher text, and Base64-encodes the whole. Decryption reads the IV back from the first
 * block-size bytes and decrypts the rest with the same derived key. Both methods return 0 on
 * success and 1 on any exception, which they write to the Error trace while leaving strOutResult
 * unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrabex.Tools
{
    /// <summary>
    /// Symmetric text encryption (AES, key derived from a key string); the cipher text is Base64
    /// </summary>
    public static class TextEncrypt
    {
        private static readonly byte[] bytSalt = Encoding.ASCII.GetBytes("Lorrabex.Tools.TextEncrypt");

        private static Aes _mCreateAes(string strKey)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(strKey, bytSalt, 1000))
            {
                // Taking 32 bytes gives a 256-bit key, so the same key string always yields the
                // same key, while each message gets its own IV.
                aes.Key = kdf.GetBytes(32);
            }
            return aes;
        }

        /// <summary>
        /// Encrypts text with the key
        /// </summary>
        /// <returns>0: success 1: failure</returns>
        public static int mGetEncryptText(string strText, string strKey, ref string strOutResult)
        {
            try
            {
                using (Aes aes = _mCreateAes(strKey))
                using (MemoryStream ms = new MemoryStream())
                {
                    aes.GenerateIV();
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    // Disposing the CryptoStream at the end of this block writes the final padded
                    // block into ms, so ms.ToArray must come after it.
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytPlain = Encoding.UTF8.GetBytes(strText);
                        cs.Write(bytPlain, 0, bytPlain.Length);
                    }
                    strOutResult = Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.Error, "TextEncrypt.mGetEncryptText Error -> " + ex.Message);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Decrypts text made by mGetEncryptText with the same key
        /// </summary>
        /// <returns>0: success 1: failure</returns>
        public static int mGetDecryptText(string strText, string strKey, ref string strOutResult)
        {
            try
            {
                byte[] bytAll = Convert.FromBase64String(strText);
                using (Aes aes = _mCreateAes(strKey))
                {
                    // AES has a 128-bit block, so the IV is 16 bytes; input shorter than that
                    // makes Array.Copy throw, and the method returns 1.
                    byte[] bytIV = new byte[aes.BlockSize / 8];
                    Array.Copy(bytAll, bytIV, bytIV.Length);
                    aes.IV = bytIV;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                    {
                        byte[] bytPlain = dec.TransformFinalBlock(bytAll, bytIV.Length, bytAll.Length - bytIV.Length);
                        strOutResult = Encoding.UTF8.GetString(bytPlain);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.Error, "TextEncrypt.mGetDecryptText Error -> " + ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
