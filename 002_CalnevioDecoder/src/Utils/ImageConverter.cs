using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.Utils
{
    /// <summary>
    /// 用于比较方便快捷的将byte[]数据转换成Bitmap
    /// </summary>
    internal class ImageConverter
    {              
        /// <summary>
        /// 通用的 Rgb To Bmp 转换方法
        /// </summary>
        public static Bitmap RgbToBitmapRgb24(byte[] input, int width, int height)
        {
            return RgbToBitmapRgb24(input, (uint)width, (uint)height);
        }
      
        /// <summary>
        /// input is copied in one block from Scan0. Its rows must already match the bitmap stride
        /// (width*3 rounded up to a multiple of 4), and its length must not exceed stride*height.
        /// The caller owns the returned Bitmap and must dispose it.
        /// </summary>
        public static Bitmap RgbToBitmapRgb24(byte[] input, uint width, uint height)
        {
            // A null input returns null without allocating a bitmap.
            if (input == null)
            {
                return null;
            }
            Bitmap bitmap = new Bitmap((int)width, (int)height, PixelFormat.Format24bppRgb);
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            IntPtr ptr = bmpData.Scan0;
            Marshal.Copy(input, 0, ptr, input.Length);
            bitmap.UnlockBits(bmpData);
            return bitmap;
        }
        
        /// <summary>
        /// Rgb数据旋转
        /// </summary>
        public static byte[] RgbRotate(byte[] input, int width, int height, RotateFlipType rotation)
        {
            if (input == null)
            {
                return null;
            }

            Bitmap bitmap = RgbToBitmapRgb24(input, (uint)width, (uint)height);

            // 90 and 270 degree rotations swap width and height, so the rectangle is taken from
            // the rotated bitmap. Its row padding follows the new width, so the copy length is
            // its stride times its height, not input.Length.
            bitmap.RotateFlip(rotation);

            //读取返回数据
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            byte[] rgbBuffer = new byte[bmpData.Stride * bitmap.Height];
            Marshal.Copy(bmpData.Scan0, rgbBuffer, 0, rgbBuffer.Length);
            bitmap.UnlockBits(bmpData);
            bitmap?.Dispose();
            return rgbBuffer;
        }
    }
}
