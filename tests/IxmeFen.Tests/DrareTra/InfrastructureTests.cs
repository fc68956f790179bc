using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.Net;
using Xunit;

namespace IxmeFen.Tests.DrareTra
{
    // Message classes declared as 006 declares its S_* replies.
    public class T_Get : NetDataBase { public static int _ID = 930001; public static string _URL = "api/get"; public string name; }
    public class T_Post : NetDataBase { public static int _ID = 930002; public static string _URL = "/api/post"; public string url; }
    public class T_Refused : NetDataBase { public static int _ID = 930003; }
    public class T_Upload : NetDataBase { public static int _ID = 930004; public static string _URL = "api/upload"; }

    public class EventMgrTests
    {
        [Fact]
        public void ListenersRunInOrderAndOneMayRemoveItselfMidDispatch()
        {
            var calls = new List<string>();
            EventCallBack b = null;
            EventCallBack a = arg => calls.Add("a" + arg);
            b = arg => { calls.Add("b" + arg); EventMgr.RemoveListener(930100, b); };
            EventCallBack c = arg => calls.Add("c" + arg);
            EventMgr.AddListener(930100, a);
            EventMgr.AddListener(930100, b);
            EventMgr.AddListener(930100, c);

            EventMgr.TriggerEvent(930100, 1);
            EventMgr.TriggerEvent(930100, 2);

            Assert.Equal(new[] { "a1", "b1", "c1", "a2", "c2" }, calls);
        }
    }

    public class HttpMgrTests
    {
        private static object Receive(int id, System.Action send)
        {
            var got = new BlockingCollection<object>();
            EventCallBack cb = arg => got.Add(arg);
            EventMgr.AddListener(id, cb);
            try
            {
                send();
                object reply;
                Assert.True(got.TryTake(out reply, 15000), "no reply reached the listener");
                return reply;
            }
            finally
            {
                EventMgr.RemoveListener(id, cb);
            }
        }

        [Fact]
        public void GetAndPostRepliesReachTheirListenersAsTheMessageClass()
        {
            using (var server = LocalServer.Json(path => path == "/api/get" ? "{'code':0,'name':'cam'}" : "{'code':5,'url':'rtsp://x'}"))
            {
                NetConfig.serverURL = server.Prefix;

                var get = Assert.IsType<T_Get>(Receive(T_Get._ID, () => HttpMgr.SendGet(T_Get._ID, T_Get._URL, new Dictionary<string, string> { { "returnUrl", "a b&c" } }, LogType.OperationJson)));
                Assert.Equal("cam", get.name);
                Assert.Equal("GET /api/get?returnUrl=a%20b%26c ", server.NextRequest());

                var args = Assert.IsType<object[]>(Receive(T_Post._ID, () => HttpMgr.SendPost(T_Post._ID, T_Post._URL, new Dictionary<string, string> { { "deviceCode", "D1" } }, LogType.LogType_Debug, "7", "D1")));
                Assert.Equal(3, args.Length);
                var post = Assert.IsType<T_Post>(args[0]);
                Assert.Equal(5, post.code);
                Assert.Equal("rtsp://x", post.url);
                Assert.Equal(new object[] { "7", "D1" }, new[] { args[1], args[2] });
                Assert.Equal("POST /api/post deviceCode=D1", server.NextRequest());
            }
        }

        [Fact]
        public void RefusedConnectionHandsOnCodeMinusOne()
        {
            string url = "http://127.0.0.1:" + LocalServer.FreePort() + "/x";
            var args = Assert.IsType<object[]>(Receive(T_Refused._ID, () => HttpMgr.SendPostNormal(T_Refused._ID, url, "a=1", "ri")));
            var reply = Assert.IsType<T_Refused>(args[0]);
            Assert.Equal(-1, reply.code);
            Assert.False(string.IsNullOrEmpty(reply.msg));
            Assert.Equal("ri", args[1]);
        }

        [Fact]
        public void SendPostByLogUploadsTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            File.WriteAllText(file, "zipped log lines");
            using (var server = LocalServer.Json(path => "{'code':0}"))
            {
                string url = server.Prefix + T_Upload._URL;
                var args = Assert.IsType<object[]>(Receive(T_Upload._ID, () => HttpMgr.SendPostByLog(T_Upload._ID, url, file, file)));
                Assert.Equal(0, Assert.IsType<T_Upload>(args[0]).code);
                Assert.Equal(file, args[1]);
                string request = server.NextRequest();
                Assert.StartsWith("POST /api/upload ", request);
                Assert.Contains("filename=" + Path.GetFileName(file), request);
                Assert.Contains("zipped log lines", request);
            }
        }
    }

    public class CipherAndWorkerTests
    {
        [Fact]
        public void XXTeaDecryptsWithItsKeyOnly()
        {
            string text = "{\"user\":\"13800000000\",\"名称\":\"摄像机\"}";
            string cipher = XXTeaHelper.Encrypt(text, "00FF11EE22DD");
            Assert.NotEqual(text, cipher);
            Assert.Equal(text, XXTeaHelper.Decrypt(cipher, "00FF11EE22DD"));
            Assert.NotEqual(text, XXTeaHelper.Decrypt(cipher, "00FF11EE22DC"));
        }

        [Fact]
        public void AesMatchesAKnownCbcVector()
        {
            // openssl enc -aes-128-cbc -K 30313233343536373839616263646566 -iv 66656463626139383736353433323130
            Assert.Equal("ec999b8aea4791f3e42d10f930b4e82f", AESHelper.AESEncrypt("hello IxmeFen", "0123456789abcdef", "fedcba9876543210"));
        }

        private class Counter : AsyncBase
        {
            public int count;
            public override void DoWork() { Interlocked.Increment(ref count); }
        }

        [Fact]
        public void AsyncBaseRunsDoWorkUntilStop()
        {
            var worker = new Counter();
            worker.SetSleepTime(1);
            worker.Start();
            Assert.True(SpinWait.SpinUntil(() => worker.count >= 3, 5000));
            worker.Stop();
            int stopped = worker.count;
            Thread.Sleep(50);
            Assert.Equal(stopped, worker.count);
        }
    }
}
