using System;
using System.Linq;
using System.Reflection;
using DrareTra.Net;
using IxmeFen.Net;
using Xunit;

namespace IxmeFen.Tests.Settings
{
    public class SettingsMessageTests
    {
        // EventMgr has one key space for EventId and the messages' _IDs, and HttpMgr picks the reply
        // class by _ID: two of 006's keys under one number would get each other's events and replies.
        [Fact]
        public void EventIdsAndMessageIdsAreUnique()
        {
            Type[] types;
            try { types = typeof(S_CheckNewFirmware).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            var keys = typeof(S_CheckNewFirmware).Assembly.GetType("IxmeFen.Event.EventId").GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(int))
                .Select(f => new { Name = "EventId." + f.Name, Id = (int)f.GetValue(null) })
                .ToList();
            foreach (Type t in types)
            {
                bool isMessage;
                // under Mono the types that hold WPF members don't load; no message does
                try { isMessage = typeof(NetDataBase).IsAssignableFrom(t); } catch (TypeLoadException) { continue; }
                FieldInfo id = isMessage ? t.GetField("_ID", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) : null;
                if (id != null)
                    keys.Add(new { Name = t.Name, Id = (int)id.GetValue(null) });
            }

            Assert.Contains(keys, k => k.Name == nameof(SDK_ZJ_RebootDevice));
            Assert.Empty(keys.GroupBy(k => k.Id).Where(g => g.Count() > 1)
                .Select(g => g.Key + ": " + string.Join(", ", g.Select(k => k.Name))));
        }

        // The gateway checks the signed timestamp against its own clock: it is Unix time, whatever
        // the machine's time zone.
        [Fact]
        public void SdkRequestTimestampIsUnixTimeOutsideUtc()
        {
            using (new LocalZone("Asia/Shanghai"))
            {
                var request = new SDK_ZJ_RebootDevice("A");
                Assert.InRange(request.timestamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5, 5);
            }
        }
    }
}
