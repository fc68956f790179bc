using System;
using System.Linq;
using System.Runtime.InteropServices;
using Calnevio.Decoder.StreamNormalized;

namespace IxmeFen.Tests.Decoder
{
    /// <summary>Annex-B units for the decoder tests.</summary>
    internal static class Nal
    {
        /// <summary>VPS, SPS and PPS of a 320x240 stream made with
        /// `ffmpeg -f lavfi -i testsrc=size=320x240:rate=5 -t 1 -c:v libx265 -f hevc`.</summary>
        public static readonly byte[] HevcParameterSets = Hex(
            "0000000140010c01ffff0408000003009e0800000300003c95980900" +
            "0000014201010408000003009e0800000300003c90014101e2cb2b349265780b702020004000000300400000030142" +
            "000000014401c172860c4624");

        /// <summary>A unit with a 4-byte start code, the given header and a filler body.</summary>
        public static byte[] Unit(int size, params byte[] header)
        {
            return new byte[] { 0, 0, 0, 1 }.Concat(header).Concat(Enumerable.Repeat((byte)0x11, size)).ToArray();
        }

        public static byte[] Join(params byte[][] units)
        {
            return units.SelectMany(u => u).ToArray();
        }

        /// <summary>IsNeedDecode on a copy in an HGlobal block; the bytes it leaves to decode, or null for -1.</summary>
        public static byte[] NeedDecode(IStreamNormalized normalized, byte[] frame)
        {
            IntPtr p = Marshal.AllocHGlobal(frame.Length);
            try
            {
                Marshal.Copy(frame, 0, p, frame.Length);
                int n = normalized.IsNeedDecode(ref p, frame.Length);
                if (n < 0)
                {
                    return null;
                }
                var result = new byte[n];
                Marshal.Copy(p, result, 0, n);
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        private static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
