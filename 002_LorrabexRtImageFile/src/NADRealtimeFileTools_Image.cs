using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lorrabex.RtImageFile
{
    /// <summary>
    /// Writes a ".nadri" realtime image file. Layout (little-endian):
    /// "NADRI" (5 bytes ASCII), format version (UInt16, 1), inner image type (byte, 1: PNG, 2: JPEG),
    /// inner image length (Int64), MD5 of the inner image (16 bytes), the inner image.
    /// </summary>
    public static class NADRealtimeFileTools_Image
    {
        public const string strSIGNATURE = "NADRI";
        public const ushort usFORMAT_VERSION = 1;
        public const byte byINNER_TYPE_PNG = 1;
        public const byte byINNER_TYPE_JPEG = 2;

        /// <summary>
        /// The image as a .nadri file in memory, positioned at its start. The inner image is PNG first.
        /// </summary>
        /// <param name="bmpSource">The image</param>
        /// <param name="bAllowJpegIfSmaller">true: the inner image is JPEG when that comes out smaller than the PNG; false: always PNG</param>
        public static MemoryStream GetMemoryStreamInnerPngPriority(Bitmap bmpSource, bool bAllowJpegIfSmaller)
        {
            byte byInnerType = byINNER_TYPE_PNG;
            byte[] bytInner = _mEncode(bmpSource, ImageFormat.Png);
            if (bAllowJpegIfSmaller)
            {
                byte[] bytJpeg = _mEncode(bmpSource, ImageFormat.Jpeg);
                if (bytJpeg.Length < bytInner.Length)
                {
                    byInnerType = byINNER_TYPE_JPEG;
                    bytInner = bytJpeg;
                }
            }

            byte[] bytHash;
            using (MD5 md5 = MD5.Create())
            {
                bytHash = md5.ComputeHash(bytInner);
            }

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Encoding.ASCII.GetBytes(strSIGNATURE));
            bw.Write(usFORMAT_VERSION);
            bw.Write(byInnerType);
            bw.Write((long)bytInner.Length);
            bw.Write(bytHash);
            bw.Write(bytInner);
            bw.Flush();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        private static byte[] _mEncode(Bitmap bmpSource, ImageFormat imgFormat)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmpSource.Save(ms, imgFormat);
                return ms.ToArray();
            }
        }
    }
}
