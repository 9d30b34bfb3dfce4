using System;
using System.IO;

namespace Lorrabex.Tools
{
    /// <summary>
    /// File system operations
    /// </summary>
    public static class FileControl
    {
        /// <summary>
        /// Deletes a folder with its contents
        /// </summary>
        /// <returns>0: the folder is gone (or never was) 1: it stays</returns>
        public static int mDeleteDirectory(string strDirectoryPath)
        {
            try
            {
                if (Directory.Exists(strDirectoryPath))
                {
                    Directory.Delete(strDirectoryPath, true);
                }
            }
            catch (Exception ex)
            {
                Debug.mWriteComment(Debug.enSpace.File, "FileControl.mDeleteDirectory Error -> " + ex.Message);
            }
            return Directory.Exists(strDirectoryPath) ? 1 : 0;
        }
    }
}
