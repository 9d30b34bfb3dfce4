// Stand-in for the maker's image-server library (ExtMediaServerLib): one file to send to clients.
using System;
using System.IO;
using System.Threading;

namespace ExtMediaServerLib
{
    /// <summary>
    /// Gives each file a timestamp (milliseconds since 1970, UTC), strictly increasing
    /// </summary>
    public class ExtFileDataTimestampCreator
    {
        private long lLast = 0;

        internal long mCreate()
        {
            long lNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            long lPrev, lNext;
            do
            {
                lPrev = Interlocked.Read(ref lLast);
                lNext = Math.Max(lNow, lPrev + 1);
            } while (Interlocked.CompareExchange(ref lLast, lNext, lPrev) != lPrev);
            return lNext;
        }
    }

    /// <summary>
    /// The bytes, name and timestamp of one file
    /// </summary>
    public class ExtFileData : IDisposable
    {
        internal byte[] bytData = null;
        internal string strFileName = "";
        internal string strSecondName = "";
        internal long lTimestamp = 0;

        /// <summary>
        /// Takes length bytes from the stream's position, and a new timestamp
        /// </summary>
        public void Create(Stream source, long length, string fileName, string second, ExtFileDataTimestampCreator timestampCreator)
        {
            byte[] bytRead = new byte[length];
            int iRead = 0;
            while (iRead < length)
            {
                int n = source.Read(bytRead, iRead, (int)(length - iRead));
                if (n == 0)
                {
                    throw new EndOfStreamException("ExtFileData.Create: the stream ended before length bytes.");
                }
                iRead += n;
            }
            bytData = bytRead;
            strFileName = fileName;
            strSecondName = second;
            lTimestamp = timestampCreator.mCreate();
        }

        public void Dispose()
        {
            bytData = null;
        }
    }
}
