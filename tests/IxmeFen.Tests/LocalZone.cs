using System;

namespace IxmeFen.Tests
{
    /// <summary>
    /// Runs a test in another local time zone (Mono reads TZ), so that a fault that shows only
    /// outside UTC fails on a machine that runs in UTC; the zone is put back on Dispose.
    /// </summary>
    public sealed class LocalZone : IDisposable
    {
        private readonly string _tz = Environment.GetEnvironmentVariable("TZ");

        public LocalZone(string pZone)
        {
            Environment.SetEnvironmentVariable("TZ", pZone);
            TimeZoneInfo.ClearCachedData();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TZ", _tz);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
