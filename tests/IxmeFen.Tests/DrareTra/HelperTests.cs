using System;
using System.IO;
using System.Linq;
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
    }
}
