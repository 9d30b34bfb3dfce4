/*
 * Tests for the NADRI image container and its hash-mismatch exception. One test packs a bitmap and
 * parses the stream's header by hand, checking the embedded PNG against its stored length and MD5.
 * The other round-trips the exception through BinaryFormatter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Lorrabex.RtImageFile;
using Xunit;

namespace HtmlImageOut.Tests
{
    public class RtImageFileTests
    {
        [Fact]
        public void NadriStreamHoldsHeaderLengthHashAndThePng()
        {
            using (Bitmap bmp = new Bitmap(8, 4))
            {
                using (Graphics g = Graphics.FromImage(bmp)) { g.Clear(Color.FromArgb(255, 10, 200, 30)); }
                // One distinct pixel in the far corner, against a uniform fill, checks that the
                // PNG keeps exact colours and orientation.
                bmp.SetPixel(7, 3, Color.FromArgb(255, 250, 0, 0));

                // The stream comes back rewound to 0. Its layout is the ASCII tag "NADRI", a
                // 16-bit value of 1, an inner-type byte, a 64-bit inner length, a 16-byte MD5 of
                // the inner data, and then the inner PNG bytes.
                MemoryStream ms = NADRealtimeFileTools_Image.GetMemoryStreamInnerPngPriority(bmp, false);
                Assert.Equal(0, ms.Position);
                BinaryReader br = new BinaryReader(ms);
                Assert.Equal("NADRI", Encoding.ASCII.GetString(br.ReadBytes(5)));
                Assert.Equal(1, br.ReadUInt16());
                Assert.Equal(NADRealtimeFileTools_Image.byINNER_TYPE_PNG, br.ReadByte());
                long length = br.ReadInt64();
                byte[] hash = br.ReadBytes(16);
                byte[] inner = br.ReadBytes((int)length);
                Assert.Equal(length, inner.Length);
                // Nothing follows the inner data.
                Assert.Equal(ms.Length, ms.Position);
                Assert.Equal(MD5.Create().ComputeHash(inner), hash);
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { inner[0], inner[1], inner[2], inner[3] });
                using (Bitmap decoded = new Bitmap(new MemoryStream(inner)))
                {
                    Assert.Equal(bmp.Size, decoded.Size);
                    Assert.Equal(bmp.GetPixel(0, 0).ToArgb(), decoded.GetPixel(0, 0).ToArgb());
                    Assert.Equal(bmp.GetPixel(7, 3).ToArgb(), decoded.GetPixel(7, 3).ToArgb());
                }
            }
        }

        [Fact]
        public void HashMismatchKeepsItsMessageAndCauseAcrossSerialization()
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            // The message and the inner exception must both survive serialization, so the
            // exception has to serialize them.
            bf.Serialize(ms, new HashValueMismatchException("hash differs", new IOException("cause")));
            ms.Position = 0;
            HashValueMismatchException back = (HashValueMismatchException)bf.Deserialize(ms);
            Assert.Equal("hash differs", back.Message);
            Assert.Equal("cause", back.InnerException.Message);
        }
    }
}
