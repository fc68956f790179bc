/*
 * Converts raw 4:2:0 planar frames to and from packed 3-byte and 4-byte pixel buffers, using
 * integer coefficients scaled by 256. The core routines work on YV12 as RgbToYv12 lays it out: Y
 * plane, then the V region at frameSize, then the U region at frameSize plus a quarter. The YUV420
 * entry points reuse them by exchanging the two chroma planes with SwapUVBytes before or after the
 * call. Every converter walks 2x2 pixel blocks, handling two pixels on the current row and two on
 * the row below per step, and clamps results with CheckValue.
 */
using System;

namespace Calnevio.Decoder.Utils
{
    internal class ColorSpaceConverter
    {
        #region  Convert YUV420 <--> YV12
        /// <summary>
        /// Both directions are the same plane swap, because exchanging the two chroma planes twice
        /// restores the original.
        /// </summary>
        public static byte[] Yuv420ToYv12(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(buffer, width, height);
        }
        public static byte[] Yv12ToYuv420(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(buffer, width, height);
        }

        public static byte[] RgbToYuv420(byte[] buffer, int width, int height)
        {
            // Builds YV12 first, then swaps the chroma planes into U-before-V order.
            return SwapUVBytes(RgbToYv12(buffer, width, height), width, height);
        }
        /// <summary>
        /// YUV420 to Rgb
        /// </summary>
        /// <param name="buffer">待转换数据</param>
        /// <param name="width">map宽度</param>
        /// <param name="height">map高度</param>
        /// <returns>转换后的Rgb数据</returns>
        public static byte[] Yuv420ToRgb(byte[] buffer, int width, int height)
        {
            // The plane swap comes first so the YV12 converter reads the planes where it expects
            // them.
            buffer = SwapUVBytes(buffer, width, height);
            return Yv12ToRgb(buffer, width, height);
        }

        public static byte[] Yuv420ToArgb(byte[] buffer, int width, int height)
        {
            buffer = SwapUVBytes(buffer, width, height);
            return Yv12ToArgb(buffer, width, height);
        }

        public static byte[] ArgbToYuv420(byte[] buffer, int width, int height)
        {
            return SwapUVBytes(ArgbToYv12(buffer, width, height), width, height);
        }
        /// <summary>
        /// Rgb To YV12
        /// </summary>
        /// <param name="buffer">带转换数据</param>
        /// <param name="width">map宽度</param>
        /// <param name="height">map高度</param>
        /// <returns>转换后的yv12数据</returns>
        public static byte[] RgbToYv12(byte[] buffer, int width, int height)
        {
            // Width and height are taken as even, since each step consumes two pixels from two
            // rows and qFrameSize truncates. For example, 4x2 gives frameSize 8, qFrameSize 2 and
            // a 12-byte result.
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            int rgbFrameSize = frameSize * 3;

            //yv12数据数组
            byte[] yv12buffer = new byte[frameSize + 2 * qFrameSize];

            int bufferIndexCur = 0;//当前buffer开始索引
            int bufferIndexNext = 0;//下一个buffer开始索引
            int yuvIndex = 0;//yuv数组开始索引
            int uIndex = 0;//u数组开始索引
            int vIndex = 0;//v数组开始索引

            // One row of 3-byte pixels. After a row pair, each input cursor skips the row the
            // other cursor has already read.
            int jmpStepW = 3 * width;
            int stepW = width;

            // bufferIndexNext starts one row ahead of bufferIndexCur, so each outer pass converts
            // rows 2k and 2k+1. The loop ends when the lower-row cursor reaches the end of the
            // input.
            for (bufferIndexNext += 3 * width; bufferIndexNext < rgbFrameSize; bufferIndexNext += jmpStepW)
            {
                for (int k = 0; k < width; k += 2)
                {
                    int y, u, v;

                    int red = buffer[bufferIndexCur++]; int green = buffer[bufferIndexCur++]; int blue = buffer[bufferIndexCur++];

                    // The shift binds looser than addition, so the whole weighted sum plus 128 is
                    // divided by 256. White (255,255,255) gives (220*255+128)>>8 = 219, plus 16 =
                    // 235.
                    y = (66 * red + 129 * green + 25 * blue + 128 >> 8) + 16;
                    yv12buffer[yuvIndex++] = CheckValue(y);

                    red = buffer[bufferIndexCur++]; green = buffer[bufferIndexCur++]; blue = buffer[bufferIndexCur++];
                    y = (66 * red + 129 * green + 25 * blue + 128 >> 8) + 16;
                    yv12buffer[yuvIndex++] = CheckValue(y);

                    red = buffer[bufferIndexNext++]; green = buffer[bufferIndexNext++]; blue = buffer[bufferIndexNext++];
                    y = (66 * red + 129 * green + 25 * blue + 128 >> 8) + 16;
                    // stepW starts one Y row ahead of yuvIndex and holds luma for the lower row of
                    // the block.
                    yv12buffer[stepW++] = CheckValue(y);

                    red = buffer[bufferIndexNext++]; green = buffer[bufferIndexNext++]; blue = buffer[bufferIndexNext++];
                    y = (66 * red + 129 * green + 25 * blue + 128 >> 8) + 16;
                    yv12buffer[stepW++] = CheckValue(y);

                    // Chroma uses the average of the 2x2 block. The offsets of 6 and 3 bytes reach
                    // back to the two pixels just read on each row.
                    int allRed = (buffer[bufferIndexCur - 6] + buffer[bufferIndexCur - 3] + buffer[bufferIndexNext - 6] +
                                  buffer[bufferIndexNext - 3] >> 2);
                    int allGreen = (buffer[bufferIndexCur - 5] + buffer[bufferIndexCur - 2] + buffer[bufferIndexNext - 5] +
                                    buffer[bufferIndexNext - 2] >> 2);
                    int allBlue = (buffer[bufferIndexCur - 4] + buffer[bufferIndexCur - 1] + buffer[bufferIndexNext - 4] +
                                   buffer[bufferIndexNext - 1] >> 2);

                    // For a grey or white block, each coefficient row sums to zero, so U and V
                    // both come out as 128.
                    u = (-38 * allRed - 74 * allGreen + 112 * allBlue + 128 >> 8) + 128;
                    v = (112 * allRed - 94 * allGreen - 18 * allBlue + 128 >> 8) + 128;

                    // U goes in the second quarter-size plane and V in the first.
                    yv12buffer[frameSize + qFrameSize + uIndex++] = CheckValue(u);
                    yv12buffer[frameSize + vIndex++] = CheckValue(v);

                }
                // Both input cursors and both Y cursors jump past the row the other cursor has
                // covered.
                bufferIndexCur += jmpStepW;
                yuvIndex += width;
                stepW += width;
            }

            return yv12buffer;
        }
        /// <summary>
        /// 将Argb32转换为Yv12
        /// </summary>
        public static byte[] ArgbToYv12(byte[] buffer, int width, int height)
        {
            // Each pixel is four bytes, and each row of input is 4*width bytes.
            int frameSize = width * height;
            int argbFrameSize = frameSize * 4;																	//argb数据总长度

            // The output is as long as the input. Only the first frameSize*3/2 bytes receive Y,
            // V-region and U-region values; the rest stay zero.
            byte[] yv12Buffer = new byte[buffer.Length];

            int yuvStartIndex = 0;																				//yuv数据起始索引
            int argbBgraStartIndex = 0;																	//当前帧bgra数据起始索引
            int uIndex = frameSize + frameSize / 4;														//u分量写入索引
            int vIndex = frameSize;																		//v分量写入索引
            int c1, c2, c3, c4;																			//原始分量
            int b1 = 0, g1 = 0, r1 = 0;
            int b2 = 0, g2 = 0, r2 = 0;
            int b3 = 0, g3 = 0, r3 = 0;
            int b4 = 0, g4 = 0, r4 = 0;
            int avrB = 0, avrG = 0, avrR = 0;

            int y1 = 0, y2 = 0, y3 = 0, y4 = 0, u = 0, v = 0;

            // One input row in bytes. It is used both to start the lower-row cursor and to advance
            // both cursors after a row pair.
            int bufferLastEndIndex = 4 * width;																	//上一行末位置增加量
            int headBufferLastEndIndex = bufferLastEndIndex;													//下一行读取索引

            int step2 = width;

            while (headBufferLastEndIndex < argbFrameSize)
            {
                for (int j = 0; j < width; j += 2)
                {
                    //Y : BT601
                    c1 = buffer[argbBgraStartIndex++]; c2 = buffer[argbBgraStartIndex++]; c3 = buffer[argbBgraStartIndex++]; c4 = buffer[argbBgraStartIndex++];
                    // CalcValue scales the last three bytes of the pixel by the first byte divided
                    // by 255. A first byte of 0 zeroes the pixel, and a first byte of 255 keeps it
                    // unchanged.
                    CalcValue(c1, c2, c3, c4, ref b1, ref g1, ref r1);
                    // The scaled second byte takes the 66 weight and the scaled fourth byte the 25
                    // weight.
                    y1 = (66 * b1 + 129 * g1 + 25 * r1 + 128 >> 8) + 16;
                    yv12Buffer[yuvStartIndex++] = y1 < 0 ? (byte)0 : y1 > 255 ? (byte)255 : (byte)y1;					//把计算得到的y存入yv12Buffer

                    c1 = buffer[argbBgraStartIndex++]; c2 = buffer[argbBgraStartIndex++]; c3 = buffer[argbBgraStartIndex++]; c4 = buffer[argbBgraStartIndex++];
                    CalcValue(c1, c2, c3, c4, ref b2, ref g2, ref r2);
                    y2 = (66 * b2 + 129 * g2 + 25 * r2 + 128 >> 8) + 16;
                    yv12Buffer[yuvStartIndex++] = y2 < 0 ? (byte)0 : y2 > 255 ? (byte)255 : (byte)y2;

                    c1 = buffer[headBufferLastEndIndex++]; c2 = buffer[headBufferLastEndIndex++]; c3 = buffer[headBufferLastEndIndex++]; c4 = buffer[headBufferLastEndIndex++];
                    CalcValue(c1, c2, c3, c4, ref b3, ref g3, ref r3);
                    y3 = (66 * b3 + 129 * g3 + 25 * r3 + 128 >> 8) + 16;
                    yv12Buffer[step2++] = y3 < 0 ? (byte)0 : y3 > 255 ? (byte)255 : (byte)y3;

                    c1 = buffer[headBufferLastEndIndex++]; c2 = buffer[headBufferLastEndIndex++]; c3 = buffer[headBufferLastEndIndex++]; c4 = buffer[headBufferLastEndIndex++];
                    CalcValue(c1, c2, c3, c4, ref b4, ref g4, ref r4);
                    y4 = (66 * b4 + 129 * g4 + 25 * r4 + 128 >> 8) + 16;
                    yv12Buffer[step2++] = y4 < 0 ? (byte)0 : y4 > 255 ? (byte)255 : (byte)y4;

                    //U, V
                    avrB = (b1 + b2 + b3 + b4) >> 2;
                    avrR = (r1 + r2 + r3 + r4) >> 2;
                    avrG = (g1 + g2 + g3 + g4) >> 2;
                    // U and V use the block averages with the same coefficient layout as
                    // RgbToYv12, applied to the scaled second, third and fourth bytes in that
                    // order.
                    u = (-38 * avrB - 74 * avrG + 112 * avrR + 128 >> 8) + 128;
                    v = (112 * avrB - 94 * avrG - 18 * avrR + 128 >> 8) + 128;

                    yv12Buffer[uIndex++] = u < 0 ? (byte)0 : (u > 255 ? (byte)255 : (byte)u);
                    yv12Buffer[vIndex++] = v < 0 ? (byte)0 : (v > 255 ? (byte)255 : (byte)v);
                }
                // Both input cursors skip one row, and both Y cursors skip one row, to reach the
                // next row pair.
                argbBgraStartIndex += bufferLastEndIndex; headBufferLastEndIndex += bufferLastEndIndex;
                yuvStartIndex += width;
                step2 += width;
            }

            return yv12Buffer;
        }
        #endregion

        #region  Convert YV12 --> Rgb YV12 --> Argb YV12 --> Yuv420 --> Argb
        /// <summary>
        /// YV12转换为Rgb
        /// </summary>
        public static byte[] Yv12ToRgb(byte[] buffer, int width, int height)
        {
            // The output is 3 bytes per pixel for frameSize pixels. Height and width are stepped
            // by two, so they are taken as even.
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            byte[] rgbBuffer = new byte[frameSize * 3];

            // The first chroma plane is read as V and the second as U, matching where RgbToYv12
            // writes them.
            int vi = frameSize;																		//v分量索引
            int ui = frameSize + qFrameSize;																	//u分量索引

            int yi = 0;
            int rgbRowIndex = 0;
            int step = 3 * width;
            int step2 = 3 * width;
            int y1, red, green, blue;
            int r, g, b, u, v;
            for (int i = 0; i < height; i += 2)
            {
                for (int j = 0; j < width; j += 2)
                {
                    // One chroma pair serves all four pixels of the 2x2 block, so its red, green
                    // and blue offsets are computed once.
                    u = (buffer[ui] & 0xff) - 128;
                    v = (buffer[vi] & 0xff) - 128;

                    // The coefficients are scaled by 256 with 128 added for rounding. Chroma of
                    // 128 makes the offsets 128, so only the Y term varies.
                    r = ((409 * v) + 128);//r
                    g = ((-100 * u) + (-208 * v) + 128);//g
                    b = ((516 * u) + 128);//b

                    y1 = (buffer[yi] & 0xff) - 16;
                    // For Y 235 and neutral chroma, (235-16)*298 + 128 = 65390, and 65390 >> 8 =
                    // 255 for each channel.
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    rgbBuffer[rgbRowIndex++] = CheckValue(red >> 8);
                    rgbBuffer[rgbRowIndex++] = CheckValue(green >> 8);
                    rgbBuffer[rgbRowIndex++] = CheckValue(blue >> 8);

                    y1 = (buffer[1 + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    rgbBuffer[rgbRowIndex++] = CheckValue(red >> 8);
                    rgbBuffer[rgbRowIndex++] = CheckValue(green >> 8);
                    rgbBuffer[rgbRowIndex++] = CheckValue(blue >> 8);

                    // Adding width to yi reads the luma of the row below.
                    y1 = (buffer[width + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    rgbBuffer[step++] = CheckValue(red >> 8);
                    rgbBuffer[step++] = CheckValue(green >> 8);
                    rgbBuffer[step++] = CheckValue(blue >> 8);

                    y1 = (buffer[width + 1 + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    rgbBuffer[step++] = CheckValue(red >> 8);
                    rgbBuffer[step++] = CheckValue(green >> 8);
                    rgbBuffer[step++] = CheckValue(blue >> 8);

                    yi += 2;
                    ui++;
                    vi++;
                }
                // Each output cursor already advanced one row inside the loop, so another row is
                // added to skip the row written by the other cursor. yi also skips the lower Y
                // row.
                rgbRowIndex += step2;
                step += step2;
                yi += width;
            }

            return rgbBuffer;
        }
        /// <summary>
        /// YV12转换为Argb32数据
        /// </summary>
        /// <param name="buffer">YV12数据</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns>Argb32数据</returns>
        public static byte[] Yv12ToArgb(byte[] buffer, int width, int height)
        {
            int frameSize = width * height;
            int qFrameSize = frameSize / 4;
            // The first chroma plane, read into u, drives the 409 red term, and the second, read
            // into v, drives the 516 blue term. This is the same plane-to-channel mapping as
            // Yv12ToRgb.
            int ui = frameSize;																		//u分量索引
            int vi = frameSize + qFrameSize;																	//v分量索引


            byte[] argb32Buffer = new byte[frameSize * 4];

            int yi = 0;
            int argbRowIndex = 0;
            int step = 4 * width;
            int step2 = 4 * width;

            int y1, red, green, blue;
            int r, g, b, u, v;

            for (int i = 0; i < height; i += 2)
            {
                for (int j = 0; j < width; j += 2)
                {
                    u = (buffer[ui] & 0xff) - 128;
                    v = (buffer[vi] & 0xff) - 128;

                    r = (409 * u) + 128;//r
                    g = (-100 * v) + (-208 * u) + 128;//g
                    b = (516 * v) + 128;//b

                    y1 = (buffer[yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    // Each pixel is four bytes: 255 first, then red, green and blue.
                    argb32Buffer[argbRowIndex++] = 255;
                    argb32Buffer[argbRowIndex++] = CheckValue(red >> 8);
                    argb32Buffer[argbRowIndex++] = CheckValue(green >> 8);
                    argb32Buffer[argbRowIndex++] = CheckValue(blue >> 8);

                    y1 = (buffer[1 + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    argb32Buffer[argbRowIndex++] = 255;
                    argb32Buffer[argbRowIndex++] = CheckValue(red >> 8);
                    argb32Buffer[argbRowIndex++] = CheckValue(green >> 8);
                    argb32Buffer[argbRowIndex++] = CheckValue(blue >> 8);

                    y1 = (buffer[width + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    argb32Buffer[step++] = 255;
                    argb32Buffer[step++] = CheckValue(red >> 8);
                    argb32Buffer[step++] = CheckValue(green >> 8);
                    argb32Buffer[step++] = CheckValue(blue >> 8);

                    y1 = (buffer[width + 1 + yi] & 0xff) - 16;
                    y1 = 298 * y1;
                    red = y1 + r;
                    green = y1 + g;
                    blue = y1 + b;
                    argb32Buffer[step++] = 255;
                    argb32Buffer[step++] = CheckValue(red >> 8);
                    argb32Buffer[step++] = CheckValue(green >> 8);
                    argb32Buffer[step++] = CheckValue(blue >> 8);

                    yi += 2;
                    vi++;
                    ui++;
                }

                argbRowIndex += step2;
                step += step2;
                yi += width;
            }
            return argb32Buffer;
        }
        #endregion

        //Helper
        /// <summary>
        /// YUV420和YV12只有UV排布不同，直接两两交换即可
        /// </summary>
        private static byte[] SwapUVBytes(byte[] buffer, int width, int height)
        {
            // Copies the Y plane unchanged and exchanges the two quarter-size chroma planes. For a
            // 4x2 frame, bytes 10–11 move to 8–9 and bytes 8–9 move to 10–11. Any input bytes past
            // Y plus both planes are left zero in the copy.
            byte[] newBuffer = new byte[buffer.Length];
            int ySize = width * height;
            int uvSize = width * height / 4;

            Array.Copy(buffer, 0, newBuffer, 0, ySize);
            Array.Copy(buffer, ySize + uvSize, newBuffer, ySize, uvSize);
            Array.Copy(buffer, ySize, newBuffer, ySize + uvSize, uvSize);

            return newBuffer;
        }

        /// <summary>
        /// 将值限制在0~255之间
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>限制后的值</returns>
        internal static byte CheckValue(int value)
        {
            // Clamps to the byte range. For example, -5 gives 0, 300 gives 255 and 128 stays 128.
            if (value < 0)
            { return 0; }
            else if (value > 255)
            { return 255; }
            else
            { return (byte)value; }
        }

        /// <summary>
        /// 按第一个分量的比例缩放其余三个分量
        /// </summary>
        /// <param name="val1">比例分量</param>
        /// <param name="val2">分量2</param>
        /// <param name="val3">分量3</param>
        /// <param name="val4">分量4</param>
        /// <param name="valOutPut1">分量2缩放结果</param>
        /// <param name="valOutput2">分量3缩放结果</param>
        /// <param name="valOutput3">分量4缩放结果</param>
        internal static void CalcValue(int val1, int val2, int val3, int val4, ref int valOutPut1, ref int valOutput2, ref int valOutput3)
        {
            // The float result is truncated by the byte cast. For val1 = 128 and val2 = 200,
            // 128/255*200 = 100.39 gives 100.
            float tmp;
            tmp = val1 / 255f;
            valOutPut1 = (byte)(tmp * val2);
            valOutput2 = (byte)(tmp * val3);
            valOutput3 = (byte)(tmp * val4);
        }
    }
}
