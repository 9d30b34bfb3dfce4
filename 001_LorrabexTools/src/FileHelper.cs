using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrabex.Tools
{
    /// <summary>
    /// File helpers
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// MD5 of the stream from its current position to its end, as lowercase hex
        /// </summary>
        public static string mGetStreamHashMD5HexString(Stream sSource)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] bytHash = md5.ComputeHash(sSource);
                StringBuilder sbHex = new StringBuilder(bytHash.Length * 2);
                foreach (byte b in bytHash)
                {
                    sbHex.Append(b.ToString("x2"));
                }
                return sbHex.ToString();
            }
        }

        /// <summary>
        /// Whether the file exists
        /// </summary>
        public static bool mGetIsFileExists(string strFilePath)
        {
            return File.Exists(strFilePath);
        }
    }
}
