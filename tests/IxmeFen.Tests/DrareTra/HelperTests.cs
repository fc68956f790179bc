using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DrareTra.Helpers;
using Xunit;

namespace IxmeFen.Tests.DrareTra
{
    public class HelperTests
    {
        [Fact]
        public void LogHelperPutsPlayerLinesAndOtherLinesInTheirFiles()
        {
            string marker = Guid.NewGuid().ToString("N");
            LogHelper.WriteLog("player " + marker, LogType.VLCPlayer);
            LogHelper.WriteLog("other " + marker, LogType.ERROR);
            LogHelper.WriteLog("plain " + marker);

            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            var files = Directory.GetFiles(dir, "*.txt").Where(f => File.ReadAllText(f).Contains(marker)).ToList();
            Assert.Equal(2, files.Count);
            string player = File.ReadAllText(files.Single(f => Path.GetFileName(f).Contains("_player")));
            string other = File.ReadAllText(files.Single(f => !Path.GetFileName(f).Contains("_player")));
            Assert.Contains("player " + marker, player);
            Assert.DoesNotContain("other " + marker, player);
            Assert.Contains("other " + marker, other);
            Assert.Contains("plain " + marker, other);
        }

        [Fact]
        public void TimeOfDayForSecondOfATimeAndOfItsString()
        {
            Assert.Equal(5405, DateTimeHelper.GetTimeOfDayForSecond(new DateTime(2024, 3, 1, 1, 30, 5, 700)));
            Assert.Equal(86399, DateTimeHelper.GetTimeOfDayForSecond("20240301235959"));
        }

        [Fact]
        public void DateTimeGettersGiveTheCurrentTimeAsADate()
        {
            DateTimeHelper.GetTicks();
            long before = DateTime.Now.Ticks;
            Thread.Sleep(20);
            Assert.True(long.Parse(DateTimeHelper.GetTicks()) > before);
            Assert.InRange(DateTime.Now - DateTime.Parse(DateTimeHelper.GetFormat(), CultureInfo.InvariantCulture), TimeSpan.FromMinutes(-1), TimeSpan.FromMinutes(1));
            DateTime now = DateTime.Now;
            Assert.Equal(new DateTime(now.Year, now.Month, 1).ToShortDateString(), DateTimeHelper.GetCurrentMonthFirstDay());
        }

        // In a zone with an offset and summer time, as Europe/Berlin.
        [Fact]
        public void GmtAndUtcGettersAndTimestampsUseUniversalTime()
        {
            using (new LocalZone("Europe/Berlin"))
            {
                var styles = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
                foreach (var text in new[] { DateTimeHelper.GetFormat_R(), DateTimeHelper.GetDateTimeFormats_R(), DateTimeHelper.GetFormat_u() })
                    Assert.InRange(DateTime.UtcNow - DateTime.Parse(text, CultureInfo.InvariantCulture, styles), TimeSpan.FromMinutes(-1), TimeSpan.FromMinutes(1));
                Assert.Equal(new DateTime(2024, 7, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), DateTimeHelper.ConvertStringToDateTime("1719792000000"));
            }
        }

        [Fact]
        public void Md5OfAFileOpenForWritingOrReadOnly()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");
            using (new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.Read))
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileHelper.GetMD5HashFromFile(path));
            File.SetAttributes(path, FileAttributes.ReadOnly);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileHelper.GetMD5HashFromFile(path));
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);
        }
    }
}
