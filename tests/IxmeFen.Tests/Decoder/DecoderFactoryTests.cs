using System;
using System.Linq;
using System.Runtime.InteropServices;
using Calnevio.Decoder;
using Calnevio.Decoder.Enums;
using VideoRender;
using Xunit;

namespace IxmeFen.Tests.Decoder
{
    public class DecoderFactoryTests
    {
        [Fact]
        public void FramesInNormalisedFramesOutAtTheRenderer()
        {
            // VPS, SPS and PPS arrive one by one, then an IDR_W_RADL, then an SEI with a TRAIL_R slice.
            byte[] sets = Nal.HevcParameterSets;
            byte[] vps = sets.Take(27).ToArray(), sps = sets.Skip(27).Take(48).ToArray(), pps = sets.Skip(75).ToArray();
            byte[] idr = Nal.Unit(80, 0x26, 0x01), sei = Nal.Unit(8, 0x4e, 0x01), trail = Nal.Unit(40, 0x02, 0x01);
            var window = (IntPtr)0x4265;

            using (var decoder = DecoderFactory.CreateVideoDecoder(VideoDecoderType.UsingGdi, VideoCodecType.H265))
            {
                decoder.Init(window, VideoDrawerType.Direct2D, VideoDrawSizeMode.Fill);
                foreach (var frame in new[] { vps, sps, pps, idr, Nal.Join(sei, trail) })
                {
                    // The caller's block stays the caller's: the decoder must not free or replace it.
                    IntPtr p = Marshal.AllocHGlobal(frame.Length);
                    Marshal.Copy(frame, 0, p, frame.Length);
                    decoder.DecodeSdFrame(p, frame.Length, ConnectType.Sentinel);
                    Marshal.FreeHGlobal(p);
                }
            }

            Renderer renderer;
            lock (Renderer.Opened)
            {
                renderer = Renderer.Opened.Single(r => r.Window == window);
            }
            Assert.Equal("H265", renderer.Codec);
            Assert.Equal(2, renderer.Frames.Count);
            Assert.Equal(Nal.Join(sets, idr), renderer.Frames[0]);
            Assert.Equal(Nal.Join(sei, trail), renderer.Frames[1]);
        }
    }
}
