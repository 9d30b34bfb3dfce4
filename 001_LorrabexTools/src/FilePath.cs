using System;
using System.IO;

namespace Lorrabex.Tools
{
    /// <summary>
    /// Path helpers; both '\' and '/' count as separators
    /// </summary>
    public static class FilePath
    {
        private static readonly char[] arrSeparators = { '\\', '/' };

        /// <summary>
        /// The folder of the running program, with a trailing separator
        /// </summary>
        public static int mGetExecutePath(ref string strOutPath)
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            if (strDir.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
            {
                strDir += Path.DirectorySeparatorChar;
            }
            strOutPath = strDir;
            return 0;
        }

        /// <summary>
        /// The folder part of a file path (without the last separator)
        /// </summary>
        public static string mGetDirectoryPathFromFilePath(string strFilePath)
        {
            int iPos = strFilePath.LastIndexOfAny(arrSeparators);
            return (iPos < 0) ? "" : strFilePath.Substring(0, iPos);
        }

        /// <summary>
        /// The file name part of a file path
        /// </summary>
        public static string mGetFileName(string strFilePath)
        {
            return strFilePath.Substring(strFilePath.LastIndexOfAny(arrSeparators) + 1);
        }
    }
}
