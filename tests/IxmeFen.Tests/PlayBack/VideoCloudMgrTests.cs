using System;
using System.Threading;
using DrareTra.Event;
using IxmeFen.Actions;
using IxmeFen.Net;
using IxmeFen.RunData;
using IxmeFen.VideoCloud;
using Xunit;

namespace IxmeFen.Tests.PlayBack
{
    public class VideoCloudMgrTests
    {
        [Fact]
        public void ADaysRecordingsReachTheTimelineAndTheDownloadList()
        {
            string url = S_VideoCloudList._URL;
            Action<NetDataVideoCloud[]> handler = TimerulerAction.RevNetDataVideoCloudHandler;
            NetDataVideoCloud[] received = null;
            var done = new ManualResetEventSlim();
            using (var server = LocalServer.Json(path => "{\"code\":0,\"data\":[{\"id\":\"f1\",\"name\":\"cam_01.mp4\",\"startTime\":\"20210305010000\",\"endTime\":\"20210305010500\",\"size\":1048576}]}"))
            try
            {
                S_VideoCloudList._URL = server.Prefix + url;
                TimerulerAction.RevNetDataVideoCloudHandler = r => { received = r; done.Set(); };

                VideoCloudMgr.RefreshAllVideo("dev1", new DateTime(2021, 3, 5, 14, 30, 0));

                string[] request = server.NextRequest().Split(new[] { ' ' }, 3);
                Assert.Equal("POST /" + url, request[0] + " " + request[1]);
                Assert.Contains("deviceCode=dev1", request[2]);
                Assert.Contains("date=20210305", request[2]);
                Assert.True(done.Wait(10000), "no recordings reached the timeline");
                NetDataVideoCloud video = Assert.Single(received);
                Assert.Equal(new object[] { "f1", "cam_01.mp4", "20210305010000", "20210305010500", 1048576L },
                    new object[] { video.id, video.name, video.startTime, video.endTime, video.size });

                // the download window asks for the list of RunDataMgr's device and day
                RunDataMgr.CurrentDeviceCode = "dev1";
                RunDataMgr.CurrentCloudVideoDate = "20210305";
                Assert.Same(video, Assert.Single(VideoCloudMgr.GetAllVideo()));
            }
            finally
            {
                S_VideoCloudList._URL = url;
                TimerulerAction.RevNetDataVideoCloudHandler = handler;
                RunDataMgr.CurrentDeviceCode = null;
                RunDataMgr.CurrentCloudVideoDate = null;
            }
        }

        [Fact]
        public void RefreshVideoURLEndsInEventIdVideoCloudURL()
        {
            string url = S_VideoCloudURL._URL;
            int videoCloudURL = (int)typeof(S_VideoCloudURL).Assembly.GetType("IxmeFen.Event.EventId").GetField("VideoCloudURL").GetValue(null);
            object received = null;
            var done = new ManualResetEventSlim();
            EventCallBack listener = pArgs => { received = pArgs; done.Set(); };
            using (var server = LocalServer.Json(path => "{\"code\":0,\"url\":\"http://127.0.0.1/f7.mp4\"}"))
            try
            {
                S_VideoCloudURL._URL = server.Prefix + url;
                EventMgr.AddListener(videoCloudURL, listener);

                VideoCloudMgr.RefreshVideoURL("dev1", "f7");

                string[] request = server.NextRequest().Split(new[] { ' ' }, 3);
                Assert.Equal("POST /" + url, request[0] + " " + request[1]);
                Assert.Contains("id=f7", request[2]);
                Assert.True(done.Wait(10000), "no EventId.VideoCloudURL");
                Assert.Equal("http://127.0.0.1/f7.mp4", Assert.IsType<S_VideoCloudURL>(received).url);
            }
            finally
            {
                S_VideoCloudURL._URL = url;
                EventMgr.RemoveListener(videoCloudURL, listener);
            }
        }
    }
}
