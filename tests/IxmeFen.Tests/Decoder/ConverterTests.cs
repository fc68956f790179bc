using System.Drawing;
using System.Linq;
using System.Reflection;
using Calnevio.Decoder;
using Xunit;

namespace IxmeFen.Tests.Decoder
{
    public class ConverterTests
    {
        [Fact]
        public void Yv12PlanesAreYThenVThenU()
        {
            byte[] red = { 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0 };
            byte[] yv12 = { 82, 82, 82, 82, 240, 90 }, yuv420 = { 82, 82, 82, 82, 90, 240 };
            Assert.Equal(yv12, Convert("RgbToYv12", red, 2, 2));
            Assert.Equal(yuv420, Convert("RgbToYuv420", red, 2, 2));

            byte[] rgb = Enumerable.Repeat(new byte[] { 255, 1, 0 }, 4).SelectMany(p => p).ToArray();
            Assert.Equal(rgb, Convert("Yv12ToRgb", yv12, 2, 2));
            Assert.Equal(rgb, Convert("Yuv420ToRgb", yuv420, 2, 2));
        }

        [Fact]
        public void ArgbToYv12TakesEachBlockFromTwoRowsAndScalesByAlpha()
        {
            // 2x4 ARGB: an opaque red block over a half-transparent grey one (200 scaled to 100).
            byte[] argb = Enumerable.Repeat(new byte[] { 255, 255, 0, 0 }, 4)
                .Concat(Enumerable.Repeat(new byte[] { 128, 200, 200, 200 }, 4)).SelectMany(p => p).ToArray();
            byte[] yv12 = { 82, 82, 82, 82, 102, 102, 102, 102, 240, 128, 90, 128 };
            Assert.Equal(yv12, Convert("ArgbToYv12", argb, 2, 4).Take(12));
        }

        [Fact]
        public void RgbRotateReturnsTheRotatedRowsAtTheirOwnStride()
        {
            // 3x4 pixels, rows padded to 12 bytes; the first byte of pixel (x, y) is 10y + x + 1.
            var input = new byte[12 * 4];
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 3; x++)
                    input[y * 12 + x * 3] = (byte)(10 * y + x + 1);
            var rotated = (byte[])Method("ImageConverter", "RgbRotate").Invoke(null, new object[] { input, 3, 4, RotateFlipType.Rotate90FlipNone });
            Assert.Equal(12 * 3, rotated.Length);
            Assert.Equal(new byte[] { 31, 0, 0, 21, 0, 0, 11, 0, 0, 1, 0, 0 }, rotated.Take(12));
        }

        private static byte[] Convert(string method, byte[] buffer, int width, int height)
        {
            return (byte[])Method("ColorSpaceConverter", method).Invoke(null, new object[] { buffer, width, height });
        }

        private static MethodInfo Method(string type, string method)
        {
            return typeof(DecoderFactory).Assembly.GetType("Calnevio.Decoder.Utils." + type).GetMethod(method);
        }
    }
}
