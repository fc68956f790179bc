// STAND-IN. On Windows the frames handed to this class are turned into pictures by a codec library
// (FFmpeg for H.264/H.265, the camera maker's player library for Hik) and drawn on the window handle
// with Direct2D or GDI. None of these is served for Windows here, so this class decodes and draws
// nothing: it records what reaches it, so that a test can see it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VideoRender
{
    public sealed class Renderer : IDisposable
    {
        /// <summary>Every renderer opened in this process, so that a test can find the one a decoder uses.</summary>
        public static readonly List<Renderer> Opened = new List<Renderer>();

        public Renderer(string codec, IntPtr window, string drawer, string sizeMode)
        {
            Codec = codec;
            Window = window;
            Drawer = drawer;
            SizeMode = sizeMode;
            lock (Opened)
            {
                Opened.Add(this);
            }
        }

        public string Codec { get; }
        public IntPtr Window { get; }
        public string Drawer { get; }
        public string SizeMode { get; }
        public List<byte[]> Frames { get; } = new List<byte[]>();
        public List<string> SnapShots { get; } = new List<string>();
        public bool Disposed { get; private set; }

        /// <summary>Takes one whole encoded frame (the codec library's decode-and-draw call).</summary>
        public void Decode(IntPtr data, int length)
        {
            var frame = new byte[length];
            Marshal.Copy(data, frame, 0, length);
            lock (Frames)
            {
                Frames.Add(frame);
            }
        }

        /// <summary>Would save the last picture as JPEG; there is no picture here, so no file is written.</summary>
        public void SnapShot(string path)
        {
            SnapShots.Add(path);
        }

        public void Dispose()
        {
            Disposed = true;
        }
    }
}
