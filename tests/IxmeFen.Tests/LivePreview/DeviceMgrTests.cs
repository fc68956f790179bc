using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using DrareTra.Event;
using DrareTra.Net;
using IxmeFen.Device;
using Xunit;

namespace IxmeFen.Tests.LivePreview
{
    public class DeviceMgrTests
    {
        // The business list (device/list) and the SDK list (sdk/gateway, e.getDeviceList) are merged
        // once both are in; the names (device/names) and the line states (sdk/gateway,
        // batchGetDeviceStatus) follow for the merged codes. Both list replies are held until both
        // requests are in, so that they arrive at the same moment.
        private static string Reply(string path, string body, CountdownEvent listsIn)
        {
            switch (path)
            {
                case "/device/list":
                    listsIn.Signal();
                    listsIn.Wait(10000);
                    return "{\"code\":0,\"data\":[" +
                           "{\"deviceCode\":\"A\",\"cameraNickName\":\"a\"}," +
                           "{\"deviceCode\":\"B\",\"cameraNickName\":\"b\",\"cameraServerUrl\":\"srv-b\",\"isNewFwver\":\"0\",\"sdkVersion\":1}," +
                           "{\"deviceCode\":\"C\",\"cameraNickName\":\"c\",\"trademark\":1}]}";
                case "/sdk/gateway":
                    if (body.Contains("method=e.getDeviceList"))
                    {
                        listsIn.Signal();
                        listsIn.Wait(10000);
                        return "{\"code\":0,\"data\":[" +
                               "{\"deviceCode\":\"B\",\"cameraNickName\":\"sdk-b\",\"isNewFwver\":\"1\",\"sdkVersion\":3}," +
                               "{\"deviceCode\":\"C\",\"cameraNickName\":\"sdk-c\"}," +
                               "{\"deviceCode\":\"D\",\"cameraNickName\":\"sdk-d\",\"isNewFwver\":\"1\",\"sdkVersion\":2}]}";
                    }
                    return "{\"code\":0,\"data\":[{\"uid\":\"B\",\"status\":\"1\"},{\"uid\":\"D\",\"status\":\"2\"}]}";
                case "/device/names":
                    return "{\"code\":0,\"data\":[{\"deviceCode\":\"D\",\"deviceName\":\"Door\"},{\"deviceCode\":\"X\",\"deviceName\":\"x\"}]}";
                default:
                    return "{\"code\":0}";
            }
        }

        [Fact]
        public void RefreshAllDeviceMergesTheListsOnceThenBringsNamesAndLineStates()
        {
            var listsIn = new CountdownEvent(2);
            var allDevice = new BlockingCollection<Dictionary<string, DeviceItem>>();
            var deviceName = new BlockingCollection<Dictionary<string, DeviceItem>>();
            var lineState = new BlockingCollection<Dictionary<string, DeviceItem>>();
            EventCallBack onAll = p => allDevice.Add(Snapshot(p));
            EventCallBack onName = p => deviceName.Add(Snapshot(p));
            EventCallBack onState = p => lineState.Add(Snapshot(p));
            // DeviceMgr and EventId are internal to IxmeFen
            Type mgr = typeof(DeviceItem).Assembly.GetType("IxmeFen.Device.DeviceMgr");
            Type eventId = typeof(DeviceItem).Assembly.GetType("IxmeFen.Event.EventId");
            int allDeviceId = (int)eventId.GetField("AllDevice").GetValue(null);
            int deviceNameId = (int)eventId.GetField("UpdateDeviceName").GetValue(null);
            int lineStateId = (int)eventId.GetField("DeviceLineState").GetValue(null);
            string serverURL = NetConfig.serverURL;
            using (var server = new LocalServer((req, body) => Encoding.UTF8.GetBytes(Reply(req.Url.AbsolutePath, body, listsIn))))
            try
            {
                NetConfig.serverURL = server.Prefix;
                mgr.GetMethod("Init").Invoke(null, null);
                EventMgr.AddListener(allDeviceId, onAll);
                EventMgr.AddListener(deviceNameId, onName);
                EventMgr.AddListener(lineStateId, onState);

                mgr.GetMethod("RefreshAllDevice").Invoke(null, null);

                var all = Next(allDevice);
                Assert.Equal(new[] { "B", "D" }, all.Keys.OrderBy(k => k));
                DeviceItem b = all["B"], d = all["D"];
                Assert.Equal(new object[] { "b", "srv-b", "1", 3 }, new object[] { b.cameraNickName, b.cameraServerUrl, b.isNewFwver, b.sdkVersion });
                Assert.Equal(new object[] { "sdk-d", "1", 2 }, new object[] { d.cameraNickName, d.isNewFwver, d.sdkVersion });

                var names = Next(deviceName);
                Assert.Equal(new[] { "b", "Door" }, new[] { names["B"].cameraNickName, names["D"].cameraNickName });

                var states = Next(lineState);
                Assert.Equal(new[] { 1, 2 }, new[] { states["B"].lineState, states["D"].lineState });

                // The two list replies came in together and were merged once.
                Dictionary<string, DeviceItem> again;
                Assert.False(allDevice.TryTake(out again, 1000), "AllDevice raised twice");
            }
            finally
            {
                EventMgr.RemoveListener(allDeviceId, onAll);
                EventMgr.RemoveListener(deviceNameId, onName);
                EventMgr.RemoveListener(lineStateId, onState);
                NetConfig.serverURL = serverURL;
            }
        }

        [Fact]
        public void RefreshPackagePostsTheDeviceCode()
        {
            string serverURL = NetConfig.serverURL;
            using (var server = LocalServer.Json(path => "{\"code\":0}"))
            try
            {
                NetConfig.serverURL = server.Prefix;
                new DeviceItem { deviceCode = "A" }.RefreshPackage();
                Assert.EndsWith(" deviceCode=A", server.NextRequest());
            }
            finally
            {
                NetConfig.serverURL = serverURL;
            }
        }

        // DeviceMgr hands on its live dictionary, so each event is copied as it arrives.
        private static Dictionary<string, DeviceItem> Snapshot(object pArgs)
        {
            return ((Dictionary<string, DeviceItem>)pArgs).ToDictionary(p => p.Key, p =>
            {
                var copy = new DeviceItem();
                copy.CopyFieldValue(p.Value);
                return copy;
            });
        }

        private static Dictionary<string, DeviceItem> Next(BlockingCollection<Dictionary<string, DeviceItem>> events)
        {
            Dictionary<string, DeviceItem> e;
            Assert.True(events.TryTake(out e, 10000), "no event");
            return e;
        }
    }
}
