/*
 * Fits an image inside a window while keeping its aspect ratio, and finds the window strips the
 * image leaves uncovered. CalcDestRect gives the centred destination rectangle.
 * GetRectanglesNeedRedraw takes that rectangle and returns the left/right or top/bottom strips to
 * clear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Calnevio.Decoder.Utils
{
    /// <summary>
    /// 计算绘图区域大小
    /// </summary>
    internal class SizeCalculator
    {
        public static List<Rectangle> GetRectanglesNeedRedraw(Rectangle drawRect, int windowWidth, int windowHeight)
        {
            List<Rectangle> clearRects = new List<Rectangle>();
            // Only one pair of strips is produced. A horizontal offset gives left and right
            // strips; otherwise a vertical offset gives top and bottom strips. A rectangle at the
            // origin yields an empty list. For (0,75,800,450) in an 800x600 window, the strips are
            // (0,0,800,75) and (0,525,800,75).
            if (drawRect.X > 0)
            {
                Rectangle leftRect = new Rectangle     //left
                {
                    X = 0,
                    Y = 0,
                    Width = drawRect.X,
                    Height = drawRect.Height
                };
                clearRects.Add(leftRect);
                Rectangle rightRect = new Rectangle    //right
                {
                    X = drawRect.X + drawRect.Width,
                    Y = 0,
                    Width = windowWidth - (drawRect.X + drawRect.Width),
                    Height = drawRect.Height
                };
                clearRects.Add(rightRect);
            }
            else if (drawRect.Y > 0)
            {
                Rectangle topRect = new Rectangle      //top
                {
                    X = 0,
                    Y = 0,
                    Width = drawRect.Width,
                    Height = drawRect.Y
                };
                clearRects.Add(topRect);
                Rectangle bottomRect = new Rectangle   //bottom
                {
                    X = 0,
                    Y = drawRect.Y + drawRect.Height,
                    Width = drawRect.Width,
                    Height = windowHeight - (drawRect.Y + drawRect.Height)
                };
                clearRects.Add(bottomRect);
            }
            return clearRects;
        }

        /// <summary>
        /// 计算图像要放入绘制区域的大小
        /// </summary>
        public static Rectangle CalcDestRect(int windowWidth, int windowHeight, int imgWidth, int imgHeight)
        {                      
            Rectangle destRect = new Rectangle();

            // The smaller ratio makes the image fit both dimensions. An 800x600 window with a
            // 1920x1080 image gives scale 800/1920, so the rectangle is 800x450 at (0,75).
            decimal scale = Math.Min((decimal)windowWidth / imgWidth, (decimal)windowHeight / imgHeight);

            destRect.Width = (int)Math.Round(imgWidth * scale);
            destRect.Height = (int)Math.Round(imgHeight * scale);
            // The spare space is split evenly. Integer division puts any odd pixel on the right or
            // bottom side.
            destRect.X = (windowWidth - destRect.Width) / 2;
            destRect.Y = (windowHeight - destRect.Height) / 2;
            return destRect;
        }
    }
}
