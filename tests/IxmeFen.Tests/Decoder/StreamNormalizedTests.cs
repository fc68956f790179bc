using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Algorithm;
using Calnevio.Decoder.StreamNormalized;
using Calnevio.Decoder.StreamNormalized.ParameterSet;
using Calnevio.Decoder.StreamNormalized.ParameterSet.H265;
using Xunit;

namespace IxmeFen.Tests.Decoder
{
    public class StreamNormalizedTests
    {
        private static readonly byte[] Sps = Nal.Unit(10, 0x67), Pps = Nal.Unit(4, 0x68), Sei = Nal.Unit(6, 0x06);
        private static readonly byte[] Idr = Nal.Unit(60, 0x65), P = Nal.Unit(30, 0x41);

        [Fact]
        public void ParameterSetsArrivingAloneAreHeldForTheNextKeyFrame()
        {
            var normalized = new H264Normalized();
            Assert.Null(Nal.NeedDecode(normalized, Sps));
            Assert.Null(Nal.NeedDecode(normalized, Pps));
            Assert.Equal(Nal.Join(Sps, Pps, Idr), Nal.NeedDecode(normalized, Idr));

            // Held sets go to one key frame only; a frame that carries its own passes unchanged.
            Assert.Equal(Idr, Nal.NeedDecode(normalized, Idr));
            var whole = Nal.Join(Sps, Pps, Idr);
            Assert.Equal(whole, Nal.NeedDecode(normalized, whole));
        }

        [Fact]
        public void SliceAfterSeiOrParameterSetInOneBufferIsDecoded()
        {
            Assert.Equal(Nal.Join(Sei, P), Nal.NeedDecode(new H264Normalized(), Nal.Join(Sei, P)));
            Assert.Equal(Nal.Join(Sps, Idr), Nal.NeedDecode(new H264Normalized(), Nal.Join(Sps, Idr)));
        }

        [Fact]
        public void IsKeyFrameLooksForAnIdrUnit()
        {
            var normalized = new H264Normalized();
            Assert.True(KeyFrame(normalized, Nal.Join(Sps, Pps, Idr)));
            Assert.False(KeyFrame(normalized, Nal.Join(Sei, P)));
        }

        [Fact]
        public void H265IdrWithoutLeadingPicturesIsAKeyFrameThatGetsTheHeldSets()
        {
            var normalized = new H265Normalized();
            byte[] idrNLp = Nal.Unit(40, 0x28, 0x01);
            Assert.Null(Nal.NeedDecode(normalized, Nal.HevcParameterSets));
            Assert.Equal(Nal.Join(Nal.HevcParameterSets, idrNLp), Nal.NeedDecode(normalized, idrNLp));
            Assert.True(KeyFrame(normalized, idrNLp));
        }

        [Fact]
        public void GetBufferStartsWithTheBytesTheReaderAlreadyHolds()
        {
            var reader = new BitStreamReader(new MemoryStream(new byte[] { 1, 2, 3, 4 }));
            typeof(BitStreamReader).GetMethod("ShowBits", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reader, new object[] { 16 });
            Assert.Equal(new byte[] { 1, 2, 3 }, reader.GetBuffer(3));
        }

        [Fact]
        public void H265ParameterSetReadsThePictureSize()
        {
            var metrics = new H265ParameterSet(Nal.HevcParameterSets).GetMetrics();
            Assert.Equal(320, metrics.PixelWidth);
            Assert.Equal(240, metrics.PixelHeight);
        }

        [Fact]
        public void BoyerMooreFindsEveryStartCode()
        {
            byte[] data = { 0, 0, 0, 0, 1, 9, 0, 0, 0, 1, 0, 0, 0, 1 };
            var bm = new BoyerMoore(new byte[] { 0, 0, 0, 1 });
            Assert.Equal(new[] { 1, 6, 10 }, bm.SearchAll(data, 0));
            Assert.Equal(new[] { 6, 10 }, bm.SearchAll(data, 2));
            Assert.Empty(bm.SearchAll(new byte[] { 0, 0, 1, 0 }, 0));
        }

        private static bool KeyFrame(IStreamNormalized normalized, byte[] frame)
        {
            IntPtr p = Marshal.AllocHGlobal(frame.Length);
            Marshal.Copy(frame, 0, p, frame.Length);
            bool key = normalized.IsKeyFrame(p, frame.Length);
            Marshal.FreeHGlobal(p);
            return key;
        }
    }
}
