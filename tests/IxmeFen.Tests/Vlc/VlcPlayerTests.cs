using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using DrareTra.Enums;
using TELNERIO.VLC;
using Xunit;

#pragma warning disable CS0618 // VLCPlayerV1 and VLCActions are [Obsolete]
namespace IxmeFen.Tests.Vlc
{
    /// <summary>
    /// Plays clip.mp4 (2 s, 160x120 MPEG-4) through Debian's libvlc without a window. Under Mono
    /// TELNERIO.VLC.dll.config maps VLCPlayerV1's msvcrt _vsnprintf to libc's vsnprintf.
    /// </summary>
    public class VlcPlayerTests
    {
        private static readonly string[] Args = { "--vout=dummy", "--aout=dummy", "--quiet" };
        // createPlayer needs a window handle; off Windows libvlc then shows no video (no Living).
        private static readonly IntPtr Window = new IntPtr(1);

        private static string ClipUrl()
        {
            // Copied to a path that holds "video": VLCPlayerV1 carries the URL in its user data beside its id.
            string path = Path.Combine(Path.GetTempPath(), "ixmefen_video_clip.mp4");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Vlc", "clip.mp4"), path, true);
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void VLCPlayerPlaysAClipToItsEnd()
        {
            var states = new ConcurrentQueue<PlayerStateTypeEnum>();
            var ended = new ManualResetEventSlim();
            var calls = new ConcurrentQueue<Tuple<object, object>>();
            var player = new VLCPlayer();
            player.PlayerStateChanged += s => { states.Enqueue(s); if (s == PlayerStateTypeEnum.MediaPlayerEnd) ended.Set(); };
            player.CallBackTrigger += (key, value) => calls.Enqueue(Tuple.Create(key, value));
            try
            {
                player.createPlayer(Window, Args, 51);
                Assert.True(player.playUrl(ClipUrl()));
                Assert.True(ended.Wait(20000));
            }
            finally
            {
                player.release();
            }
            Assert.Contains(PlayerStateTypeEnum.MediaParsedChanged, states);
            Assert.Contains(PlayerStateTypeEnum.Open, states);
            Assert.Contains(calls, c => (string)c.Item1 == "PlayTimeChanged" && c.Item2 is long);
            Assert.Contains(calls, c => (string)c.Item1 == "PositionChanged" && (long)c.Item2 > 0);
        }

        [Fact]
        public void PlayUrlWithoutALibvlcInstanceFails()
        {
            var player = new VLCPlayer();
            player.createPlayer(Window, new[] { "--no-such-option" }, 52);
            Assert.False(player.playUrl(ClipUrl()));
        }

        [Fact]
        public void TwoVLCPlayersKeepTheirTimingAndTheSharedInstance()
        {
            var lost = new ManualResetEventSlim();
            var first = new VLCPlayer();
            var second = new VLCPlayer();
            first.PlayerStateChanged += s => { if (s == PlayerStateTypeEnum.VLCFrameLost) lost.Set(); };
            var ended = new ManualResetEventSlim();
            second.PlayerStateChanged += s => { if (s == PlayerStateTypeEnum.MediaPlayerEnd) ended.Set(); };
            try
            {
                first.createPlayer(Window, Args, 61);
                second.createPlayer(Window, Args, 62);
                // Six late-frame reports in a row make the first player report frame loss.
                for (int i = 0; i < 6; i++)
                    VLCActions.PlayerTime(61, VLCActions.PlayerTimeTypeEnum.FrameLostALotTimes, DateTime.Now, "61");
                Assert.True(lost.IsSet);
                // Releasing the first player leaves the second one playable.
                first.release();
                Assert.True(second.playUrl(ClipUrl()));
                Assert.True(ended.Wait(20000));
            }
            finally
            {
                first.release();
                second.release();
            }
        }

        [Fact]
        public void VLCPlayerReportsTheStopOfAStreamAfterAFailedOne()
        {
            var states = new BlockingCollection<PlayerStateTypeEnum>();
            var player = new VLCPlayer();
            player.PlayerStateChanged += states.Add;
            try
            {
                player.createPlayer(Window, Args, 63);
                // DeviceCode becomes "/video_stream_0", which holds "id".
                player.playUrl("rtsp://127.0.0.1:1/ixmefen/video_stream_001?token=1");
                Assert.True(WaitFor(states, PlayerStateTypeEnum.Offline));
                Thread.Sleep(1000);
                Assert.True(player.playUrl(ClipUrl()));
                Assert.True(WaitFor(states, PlayerStateTypeEnum.Open));
                player.Stop();
                Assert.True(WaitFor(states, PlayerStateTypeEnum.MediaPlayerStopped));
            }
            finally
            {
                player.release();
            }
        }

        [Fact]
        public void GetStatsDoesNotReportAPlayingClipAsStalled()
        {
            var states = new ConcurrentQueue<PlayerStateTypeEnum>();
            var ended = new ManualResetEventSlim();
            var player = new VLCPlayer();
            player.PlayerStateChanged += s => { states.Enqueue(s); if (s == PlayerStateTypeEnum.MediaPlayerEnd) ended.Set(); };
            try
            {
                player.createPlayer(Window, Args, 64);
                Assert.True(player.playUrl(ClipUrl()));
                var stats = new Thread(player.Get_stats);
                stats.Start();
                Assert.True(ended.Wait(20000));
                player.Stop();
                Assert.True(stats.Join(5000));
            }
            finally
            {
                player.release();
            }
            Assert.DoesNotContain(PlayerStateTypeEnum.MediaPlayerRefuseData, states);
        }

        private static bool WaitFor(BlockingCollection<PlayerStateTypeEnum> states, PlayerStateTypeEnum wanted)
        {
            PlayerStateTypeEnum s;
            while (states.TryTake(out s, 20000))
                if (s == wanted)
                    return true;
            return false;
        }

        [Fact]
        public void VLCPlayerV1PlaysAClipToItsEnd()
        {
            var seen = new ConcurrentQueue<string>();
            var ended = new ManualResetEventSlim();
            VLCActions.MediaPlayerPlayingHandler = id => seen.Enqueue("playing" + id);
            VLCActions.SecondPositionChangedHandler = (id, second) => seen.Enqueue("second" + id);
            VLCActions.PlayEndedHandler = id => { seen.Enqueue("ended" + id); ended.Set(); };
            var player = new VLCPlayerV1();
            player.PlayerStateChanged += s => seen.Enqueue(s.ToString());
            try
            {
                player.createPlayer(Window, Args, 53);
                Assert.True(player.playUrl(ClipUrl()));
                Assert.True(ended.Wait(20000));
            }
            finally
            {
                player.release();
                VLCActions.MediaPlayerPlayingHandler = null;
                VLCActions.SecondPositionChangedHandler = null;
                VLCActions.PlayEndedHandler = null;
            }
            Assert.Contains("Connecting", seen);
            Assert.Contains("playing53", seen);
            Assert.Contains("second53", seen);
        }

        [Fact]
        public void VLCPlayerV1CreatedTwiceReleasesItsFirstPlayer()
        {
            var ended = new ManualResetEventSlim();
            VLCActions.PlayEndedHandler = id => ended.Set();
            var player = new VLCPlayerV1();
            try
            {
                player.createPlayer(Window, Args, 54);
                Assert.True(player.playUrl(ClipUrl()));
                player.createPlayer(Window, Args, 54);
                // The first player no longer plays the clip to its end.
                Assert.False(ended.Wait(5000));
            }
            finally
            {
                player.release();
                VLCActions.PlayEndedHandler = null;
            }
        }
    }
}
