/*
 * Converts DateTime values to Unix-time seconds or milliseconds and back, by offsetting .NET ticks
 * by the tick count of the Unix epoch. The From methods return local time.
 */
using System;

namespace Calnevio.Decoder.Utils
{    
    public static class Extensions
    {
        /// <summary>
        /// These constants are the Unix epoch's offset from DateTime tick zero, in seconds,
        /// milliseconds and ticks. The Max values keep results inside DateTime's range.
        /// </summary>
        private const long EpochSeconds = 62135596800L;
        private const long EpochMilliseconds = 62135596800000L;
        private const long MaxValidSeconds = 253402300799L;
        private const long MaxValidMilliseconds = 253402300799999L;
        private const long EpochTicks = 621355968000000000L;

        public static long ToUnixTimeSeconds(this DateTime dt) 
        {
            // The value is first converted to UTC, then integer division drops sub-second ticks
            // before the epoch offset is subtracted.
            return (dt.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond) - EpochSeconds;
        }        
        public static long ToUnixTimeMilliseconds(this DateTime dt) 
        {
            return (dt.ToUniversalTime().Ticks / TimeSpan.TicksPerMillisecond) - EpochMilliseconds;
        }       
        public static DateTime FromUnixTimeSeconds(this long seconds) 
        {
            // The lower bound maps to tick 0. Values outside either bound would produce ticks
            // DateTime cannot hold, so they throw here with a range message.
            if (seconds < -EpochSeconds || seconds > MaxValidSeconds)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(seconds), $"有效值介于 {-EpochSeconds} 和 {MaxValidSeconds} 之间(包括这两个值)。");
            }
            // The value is built as UTC from ticks, then converted to the machine's local time.
            return new DateTime((seconds * TimeSpan.TicksPerSecond) + EpochTicks, DateTimeKind.Utc).ToLocalTime();
        }
        public static DateTime FromUnixTimeMilliseconds(this long milliseconds) 
        {
            if (milliseconds < -EpochMilliseconds || milliseconds > MaxValidMilliseconds)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(milliseconds), $"有效值介于 {-EpochMilliseconds} 和 {MaxValidMilliseconds} 之间(包括这两个值)。");
            }
            return new DateTime((milliseconds * TimeSpan.TicksPerMillisecond) + EpochTicks, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
