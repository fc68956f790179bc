using System;
using System.IO;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 日志帮助类：dated lines in the program's logs folder, one file a day, and the player's lines
    /// in a *_player.txt file of their own (the log upload takes both kinds).
    /// </summary>
    public class LogHelper
    {
        private static readonly object lockObj = new object();

        public static void WriteLog(string msg)
        {
            WriteLog(msg, LogType.Info);
        }

        public static void WriteLog(string msg, LogType panel)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                string name = "IxmeFen_PC" + DateTime.Now.ToString("yyyyMMdd") + (IsPlayerLog(panel) ? "_player" : "") + ".txt";
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + panel + "] " + msg + Environment.NewLine;
                lock (lockObj)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, name), line);
                }
            }
            catch (Exception)
            {
                // A log line that can't be written is dropped: logging never stops the caller.
            }
        }

        private static bool IsPlayerLog(LogType logType)
        {
            return logType.ToString().StartsWith("Player") || logType == LogType.VLCPlayer || logType == LogType.FirstFrame || logType == LogType.Play;
        }
    }
}
