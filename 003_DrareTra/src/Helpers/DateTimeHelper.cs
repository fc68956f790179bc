/*
 * Supplies the local current time, and a few caller-supplied times, as strings or DateTime values
 * in many formats, and works out the start and end dates of the current, previous and next week,
 * month and year. Every method is static and reads the clock through the dt property, which calls
 * DateTime.Now on each access, so two reads in one method can fall on different ticks. The only
 * shared state is the lazily created instance and the lock object that guards its creation.
 * Formatting without an explicit provider follows the current thread culture, so the same call
 * gives different text under different regional settings. Week ranges count Sunday as day 0. Month
 * and year ranges format the date to the 1st, parse it back, then add months or years and step
 * back a day.
 */
using System;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 日期操作帮助类
    /// </summary>
    public class DateTimeHelper
    {
        // 获取日期时间
        static DateTime dt { get { return DateTime.Now; } }

        // 单例
        private static DateTimeHelper instance = null;
        /// <summary>
        /// Used only by GetInstance, to serialise construction of the single instance.
        /// </summary>
        private static readonly object lockObj = new object();


        /// <summary>
        /// 获取单实例
        /// </summary>
        /// <returns></returns>
        public static DateTimeHelper GetInstance()
        {
            // The instance is created lazily by a call that finds the field null; later calls that
            // see it set return the stored object without taking the lock.
            if (instance == null)
            {
                lock (lockObj)
                {
                    instance = new DateTimeHelper();
                }
            }
            return instance;
        }

        /// <summary>
        /// 获取当前时间：yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeNow()
        {
            // dt reads the clock at each use, so this and every other method that reads dt report
            // the time of the call.
            return dt.ToString();
        }

        #region 获取日期时间

        /// <summary>
        /// 返回日期的字符串表示形式
        /// </summary>
        /// <returns></returns>
        public static string GetString_DateTime()
        {
            // Uses the current culture's general (G) date and time pattern, so the separators and
            // field order depend on regional settings.
            return dt.ToString();
        }

        /// <summary>
        /// 返回与本地日期和时间等效的文件时间
        /// </summary>
        /// <returns></returns>
        public static string GetToFile_DateTime()
        {
            // ToFileTime converts local time to UTC and counts 100-nanosecond intervals from the
            // Windows file-time epoch, returned as a decimal integer string.
            return dt.ToFileTime().ToString();
        }

        /// <summary>
        /// 返回与协调世界时 (UTC) 日期和时间等效的文件时间
        /// </summary>
        /// <returns></returns>
        public static string GetToFileUtc_DateTime()
        {
            return dt.ToFileTimeUtc().ToString();
        }

        /// <summary>
        /// 将当前 System.DateTime 对象值转换为本地时间的 System.DateTime
        /// </summary>
        /// <returns></returns>
        public static string GetToLocalDate_DateTime()
        {
            // dt already has Kind Local, so ToLocalTime returns the same wall-clock value. The
            // text matches GetString_DateTime apart from the moment the clock was read.
            return dt.ToLocalTime().ToString();
        }

        /// <summary>
        /// 返回日期的长字符串表示形式
        /// </summary>
        /// <returns></returns>
        public static string GetToLongDateStr_DateTime()
        {
            // Long date and long time patterns come from the current culture, so the wording and
            // language follow the machine settings.
            return dt.ToLongDateString();
        }

        /// <summary>
        /// 返回日期的长时间字符串表示形式
        /// </summary>
        /// <returns></returns>
        public static string GetToLongTimeStr_DateTime()
        {
            return dt.ToLongTimeString();
        }

        /// <summary>
        /// 返回指定日期时间的 OLE 自动化日期等效值
        /// </summary>
        /// <returns></returns>
        public static string GetToOADate_DateTime()
        {
            // The OLE Automation value is a double counting days, with the time of day as the
            // fraction; for example, noon ends in .5 and 18:00 ends in .75.
            return dt.ToOADate().ToString();
        }

        /// <summary>
        /// 获取今天的短日期字符串
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_ToDay()
        {
            // Date truncates to midnight. The short date pattern of the current culture then
            // prints only the day.
            return dt.Date.ToShortDateString();
        }

        /// <summary>
        /// 获取昨天的短日期字符串
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_Yesterday()
        {
            // Stepping back from midnight lets AddDays handle month and year rollover: on the 1st
            // of March the result is the last day of February.
            return dt.Date.AddDays(-1).ToShortDateString();
        }

        /// <summary>
        /// 获取明天的短日期字符串
        /// </summary>
        /// <returns></returns>
        public static string GetToShortDateStr_Tomorrow()
        {
            // AddDays rolls over in the same way, so on the last day of a month the result is the
            // 1st of the next month.
            return dt.Date.AddDays(1).ToShortDateString();
        }


        /// <summary>
        /// 返回日期的短时间字符串表示形式
        /// </summary>
        /// <returns></returns>
        public static string GetToShortTimeStr_DateTime()
        {
            return dt.ToShortTimeString();
        }

        /// <summary>
        /// 将当前 System.DateTime 对象值转换为协调世界时 (UTC)
        /// </summary>
        /// <returns></returns>
        public static string GetToUniversalTime_DateTime()
        {
            // ToUniversalTime applies the local zone offset in force at that instant; for example,
            // 08:00 local at UTC+8 becomes 00:00 UTC on the same day.
            return dt.ToUniversalTime().ToString();
        }

        /// <summary>
        /// 获取年份
        /// </summary>
        /// <returns></returns>
        public static string GetYear()
        {
            return dt.Year.ToString();
        }

        /// <summary>
        /// 获取天
        /// </summary>
        /// <returns></returns>
        public static string GetDate()
        {
            // Date keeps the day at 00:00:00, but ToString() still prints a time part in the
            // culture's G pattern.
            return dt.Date.ToString();
        }

        /// <summary>
        /// 获取星期几
        /// </summary>
        /// <returns></returns>
        public static string GetDayOfWeek()
        {
            // Enum ToString yields the English member name, such as "Sunday", whatever the
            // culture; GetCurrentWeekDay gives the localised name instead.
            return dt.DayOfWeek.ToString();
        }

        /// <summary>
        /// 获取本年的第几天
        /// </summary>
        /// <returns></returns>
        public static string GetDayOfYear()
        {
            // 1-based: the first day of the year is 1 and the last is 365, or 366 in a leap year.
            return dt.DayOfYear.ToString();
        }

        /// <summary>
        /// 获取小时数
        /// </summary>
        /// <returns></returns>
        public static string GetHour()
        {
            // The hour is 0–23 and is not zero-padded, so 9 a.m. gives "9". GetMinute, GetMonth
            // and GetSecond likewise return unpadded numbers.
            return dt.Hour.ToString();
        }

        /// <summary>
        /// 获取毫秒
        /// </summary>
        /// <returns></returns>
        public static string GetMillisecond()
        {
            // Milliseconds are 0–999 with no padding; this is the sub-second part only, not a
            // running count.
            return dt.Millisecond.ToString();
        }

        /// <summary>
        /// 获取分钟数
        /// </summary>
        /// <returns></returns>
        public static string GetMinute()
        {
            return dt.Minute.ToString();
        }

        /// <summary>
        /// 获取月份
        /// </summary>
        /// <returns></returns>
        public static string GetMonth()
        {
            return dt.Month.ToString();
        }

        /// <summary>
        /// 获取秒
        /// </summary>
        /// <returns></returns>
        public static string GetSecond()
        {
            return dt.Second.ToString();
        }

        /// <summary>
        /// 获取日期和时间
        /// 存储的Tick表示公元0001年1月1日零时以来，以100纳秒为单位的时间。
        /// 1纳秒是千分之1微秒，而1微秒又是千分之一毫秒，1毫秒又是千分之一秒。
        /// </summary>
        /// <returns></returns>
        public static string GetTicks()
        {
            // One second is 10,000,000 ticks, so two calls a second apart differ by about that
            // amount.
            return dt.Ticks.ToString();
        }

        /// <summary>
        /// 获取当天的时间量
        /// </summary>
        /// <returns></returns>
        public static string GetTimeOfDay()
        {
            // TimeOfDay is a TimeSpan printed in its constant format, hh:mm:ss with a seven-digit
            // fraction when the fraction is non-zero, for example "14:05:09.1234567".
            return dt.TimeOfDay.ToString();
        }

        /// <summary>
        /// 获取当天的时间量
        /// </summary>
        /// <returns></returns>
        public static string GetTimeOfDay(DateTime dtime)
        {
            // Same formatting applied to the caller's value; its Kind plays no part, because only
            // the time of day is read.
            return dtime.TimeOfDay.ToString();
        }

        /// <summary>
        /// 截取当天过去的时间长度 返回单位为：秒
        /// </summary>
        /// <param name="time">格式：yyyyMMddHHmmss</param>
        /// <returns></returns>
        public static Int64 GetTimeOfDayForSecond(string time)
        {
            // 转换时间
            DateTime forTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

            // 截取过去的时间长度
            DateTime newTime = DateTime.Parse(forTime.ToShortDateString());
            // newTime is midnight of the same day, obtained by printing the short date and parsing
            // it back, both in the current culture. The difference in whole seconds is the time of
            // day: a time part of 132219 gives 13×3600 + 22×60 + 19 = 48139.
            return (int)(forTime - newTime).TotalSeconds;
        }

        /// <summary>
        /// 截取当天过去的时间长度 返回单位为：秒
        /// </summary>
        /// <param name="time">格式：yyyyMMddHHmmss</param>
        /// <returns></returns>
        public static Int64 GetTimeOfDayForSecond(DateTime time)
        {
            // Formatting to whole seconds and parsing back drops any sub-second part, so
            // 00:00:01.9 counts as 1.
            string timeStr = time.ToString("yyyyMMddHHmmss");
            // 转换时间
            DateTime forTime = DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

            // 截取过去的时间长度
            DateTime newTime = DateTime.Parse(forTime.ToShortDateString());
            // Same midnight subtraction as the string overload; the result ranges from 0 to 86399.
            return (int)(forTime - newTime).TotalSeconds;
        }

        /// <summary>
        /// 转换时间
        /// </summary>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFrom_yyyyMMddHHmmss(string timeStr)
        {
            // The text must be exactly 14 digits in that order. ParseExact throws FormatException
            // for any other shape, and the result has Kind Unspecified.
            return DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// 获取时间为0点的
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DateTime GetTimeof000(DateTime dt)
        {
            // The culture's long date pattern "D" has no time part, so parsing it back with
            // Convert.ToDateTime, also in the current culture, gives 00:00 of that day.
            return Convert.ToDateTime(dt.ToString("D"));
        }

        /// <summary>
        /// 获取时间为0点的
        /// </summary>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        public static DateTime GetTimeof000(string timeStr)
        {
            // The string is first read as 14 digits (yyyyMMddHHmmss); it is then cut to midnight
            // by the same long-date round trip as the DateTime overload.
            return Convert.ToDateTime(DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture).ToString("D"));
        }

        #endregion

        #region 增减的方法

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上年份数
        /// </summary>
        /// <returns></returns>
        public static string GetAddOneYears()
        {
            // AddYears keeps the month and day, but a leap day moves to the 28th of February of
            // the next year.
            return dt.AddYears(1).ToString();
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上天数
        /// </summary>
        /// <returns></returns>
        public static string GetAddDays()
        {
            // The catch block only rethrows, so any exception from AddDays reaches the caller
            // unchanged; the other try blocks in this class behave the same way.
            try
            {
                // 1.1 days is 26.4 hours, so a reading of 10:00 becomes 12:24 on the following
                // day.
                return dt.AddDays(1.1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个返回一个新的 System.DateTime，它在此实例的指定时间上加上小时数
        /// </summary>
        /// <returns></returns>
        public static string GetAddHours()
        {
            try
            {
                // 1.1 hours is 66 minutes: 10:00 becomes 11:06.
                return dt.AddHours(1.1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上毫秒数
        /// </summary>
        /// <returns></returns>
        public static string GetAddMilliseconds()
        {
            try
            {
                // 1.1 ms is below what the G pattern prints, so the text usually looks the same as
                // the current time.
                return dt.AddMilliseconds(1.1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上月份数
        /// </summary>
        /// <returns></returns>
        public static string GetAddMonths()
        {
            try
            {
                // AddMonths clamps to the month's length: the 31st of January becomes the 28th or
                // 29th of February.
                return dt.AddMonths(1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上秒数
        /// </summary>
        /// <returns></returns>
        public static string GetAddSeconds()
        {
            try
            {
                // Adds 1.1 seconds; the G pattern prints whole seconds, so the shown value moves
                // by one or two seconds.
                return dt.AddSeconds(1.1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上分钟数
        /// </summary>
        /// <returns></returns>
        public static string GetAddMinutes()
        {
            try
            {
                // 1.1 minutes is 66 seconds: 10:00:00 becomes 10:01:06.
                return dt.AddMinutes(1.1).ToString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 返回一个新的 System.DateTime，它在此实例的指定时间上加上100纳秒时间数
        /// </summary>
        /// <returns></returns>
        public static string GetAddTicks()
        {
            try
            {
                // 1000 ticks is 100 microseconds (0.1 ms), far below what ToString prints.
                return dt.AddTicks(1000).ToString();
            }
            catch (Exception)
            { throw; }
        }

        #endregion

        #region 比较方法


        /// <summary>
        /// 比较此实例与指定的对象的值是否相等
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string GetCompareTo(System.DateTime dateTime)
        {
            // DateTime.CompareTo returns "-1" if now is earlier than the argument, "0" if equal
            // and "1" if later, comparing ticks and ignoring Kind.
            return dt.CompareTo(dateTime).ToString();
        }

        /// <summary>
        /// 比较此实例与指定的对象的值是否相等
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string GetEquals(string dateTime)
        {
            // The argument is parsed with Convert.ToDateTime in the current culture, where null
            // yields DateTime.MinValue. Equals then compares ticks, so a match needs equality to
            // the 100-nanosecond tick.
            return dt.Equals(Convert.ToDateTime(dateTime)).ToString();
        }

        /// <summary>
        /// 返回此实例的哈希代码
        /// </summary>
        /// <returns></returns>
        public static string GetHashCode_DateTime()
        {
            // The hash is derived from the tick value, so it changes with every reading of the
            // clock.
            return dt.GetHashCode().ToString();
        }

        #endregion

        #region 其他方法

        /// <summary>
        /// 返回实例的类型
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeType()
        {
            // Always "System.DateTime", because dt is a DateTime.
            return dt.GetType().ToString();
        }

        /// <summary>
        /// 返回枚举常量，它是实例的类型码
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeTypeCode()
        {
            // The TypeCode of a DateTime, printed as "DateTime".
            return dt.GetTypeCode().ToString();
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// s值为 2006-10-22T14:28:51
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_S()
        {
            try
            {
                // GetDateTimeFormats returns one string per pattern for the specifier. 's' is the
                // culture-independent sortable pattern yyyy-MM-ddTHH:mm:ss, so element 0 always
                // exists.
                return dt.GetDateTimeFormats('s')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// t值为 2006-10-22T14:28:51.406
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_T()
        {
            try
            {
                // 't' selects the current culture's short-time patterns; element 0 is the
                // culture's first one.
                return dt.GetDateTimeFormats('t')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// y值为 2006年10月22日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_Y()
        {
            try
            {
                // 'y' selects year-and-month patterns of the current culture; element 0 is the
                // first.
                return dt.GetDateTimeFormats('y')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// D值为0=星期日 2006年10月22日 
        /// D值为1=20061022
        /// D值为2=008067
        /// D值为3=990000000008067
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_D_Index0()
        {
            try
            {
                // 'D' yields one string per long-date pattern that the current culture defines;
                // the index selects which one, and how many exist depends on the culture.
                return dt.GetDateTimeFormats('D')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Same as Index0 but returns the second long-date string of the current culture.
        /// </summary>
        public static string GetDateTimeFormats_D_Index1()
        {
            try
            {
                return dt.GetDateTimeFormats('D')[1];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Returns the third long-date string, so it relies on the current culture defining at
        /// least three long-date patterns.
        /// </summary>
        public static string GetDateTimeFormats_D_Index2()
        {
            try
            {
                return dt.GetDateTimeFormats('D')[2];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Returns the fourth long-date string, so it relies on the current culture defining at
        /// least four long-date patterns.
        /// </summary>
        public static string GetDateTimeFormats_D_Index3()
        {
            try
            {
                return dt.GetDateTimeFormats('D')[3];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// M值为 10月22日
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_M()
        {
            try
            {
                // 'M' selects month-and-day patterns, which carry no year.
                return dt.GetDateTimeFormats('M')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// F值为2006年10月22日 0:00:00
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_F()
        {
            try
            {
                // 'f' is full long date plus short time, without seconds.
                return dt.GetDateTimeFormats('f')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// G值为2006-10-22 0:00
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_G()
        {
            try
            {
                // 'g' is short date plus short time, both from the current culture.
                return dt.GetDateTimeFormats('g')[0];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 以指定格式返回System.DateTime实例值的所有可能的字符串表示形式
        /// R值为 Sun, 22 Oct 2006 00:00:00 GMT
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeFormats_R()
        {
            try
            {
                // The 'r' pattern labels its output GMT without converting, so the value is moved
                // to UTC first to make the label match.
                return dt.ToUniversalTime().GetDateTimeFormats('r')[0];
            }
            catch (Exception)
            { throw; }
        }

        #endregion

        #region 格式化方法

        /// <summary>
        /// 返回以固定格式表示的日期和时间的字符串
        /// </summary>
        /// <returns></returns>
        public static string GetFormat()
        {
            try
            {
                // DateTimeFormatInfo.InvariantInfo makes the default G pattern invariant,
                // MM/dd/yyyy HH:mm:ss, which does not depend on machine settings.
                return dt.ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 d所有者：2006-10-22
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_d()
        {
            try
            {
                // The remaining single-letter specifiers below are standard .NET format strings
                // read through the current culture.
                return string.Format("{0:d}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 D 所有者：2006年10月22日 
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_D()
        {
            try
            {
                return string.Format("{0:D}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 f 所有者：2006年10月22日 11:14
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_f()
        {
            try
            {
                return string.Format("{0:f}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 F 所有者：2006年10月22日 11:16:40
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_F()
        {
            try
            {
                return string.Format("{0:F}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 g 所有者：2006-10-22 11:17
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_g()
        {
            try
            {
                return string.Format("{0:g}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 G 所有者：2006-10-22 11:18:05
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_G()
        {
            try
            {
                return string.Format("{0:G}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 M 所有者：10月22日
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_M()
        {
            try
            {
                return string.Format("{0:M}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 R 所有者：Sun, 22 Oct 2006 11:20:44 GMT
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_R()
        {
            try
            {
                // As with 'r' above, "R" appends GMT without converting, hence the explicit
                // ToUniversalTime.
                return string.Format("{0:R}", dt.ToUniversalTime());
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 s 所有者：2006-10-22T11:22:15
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_s()
        {
            try
            {
                // 's' is culture-independent and carries no zone, so it shows local wall-clock
                // time.
                return string.Format("{0:s}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 t 所有者：2006-10-22T11:21:50.359
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_t()
        {
            try
            {
                // 't' is the short time pattern: hours and minutes only.
                return string.Format("{0:t}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 T 所有者：11:22:47
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_T()
        {
            try
            {
                return string.Format("{0:T}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 u 所有者：2006-10-22 11:23:54Z
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_u()
        {
            try
            {
                // "u" appends Z without converting, so the value is moved to UTC first.
                return string.Format("{0:u}", dt.ToUniversalTime());
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 U 所有者：2006年10月22日 3:11:53
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_U()
        {
            try
            {
                // Unlike "u", "U" converts to UTC itself, so the local dt is passed as it is; the
                // wording follows the current culture's full pattern.
                return string.Format("{0:U}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 Y 2006年10月 2006年10月22日
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_Y()
        {
            try
            {
                // "Y" prints the year and month only.
                return string.Format("{0:Y}", dt);
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 格式 yyyyMMddHHmmssffff 所有者：201502061322198281
        /// </summary>
        /// <returns></returns>
        public static string GetFormat_yyyyMMddHHmmssffff()
        {
            try
            {
                // "ffff" adds ten-thousandths of a second, giving 18 digits. Because each field
                // has fixed width, string order matches time order.
                return string.Format("{0:yyyyMMddHHmmssffff}", dt);
            }
            catch (Exception)
            { throw; }
        }


        #endregion

        #region 获取所在周的时间段

        /// <summary>
        /// 获取当前周的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWeekFirstDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, so subtracting it moves back to
                // Sunday: a Wednesday (3) goes back 3 days. The time of day is kept but dropped by
                // ToShortDateString.
                weekDay = weekDay.AddDays(Convert.ToDouble(0 - Convert.ToInt16(DateTime.Now.DayOfWeek)));
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取当前周的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWeekLastDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // 6 minus DayOfWeek moves forward to Saturday: a Wednesday (3) goes forward 3
                // days.
                weekDay = weekDay.AddDays(Convert.ToDouble(6 - Convert.ToInt16(DateTime.Now.DayOfWeek)));
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取当前是星期几
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWeekDay()
        {
            try
            {
                string[] stringArray = new string[] { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
                // The array is Sunday-first, matching the enum values 0–6, so the index always
                // falls inside it.
                return stringArray[Convert.ToInt16(DateTime.Now.DayOfWeek)];
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 获取上周的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeWeekFirstDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // The same Sunday offset, minus 7 days, gives the Sunday of the previous week.
                weekDay = weekDay.AddDays(Convert.ToDouble(0 - Convert.ToInt16(DateTime.Now.DayOfWeek)) - 7);
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取上周的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeWeekLastDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // The Saturday offset minus 7 days: the day before this week's Sunday.
                weekDay = weekDay.AddDays(Convert.ToDouble(6 - Convert.ToInt16(DateTime.Now.DayOfWeek)) - 7);
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// 获取下周的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextWeekFirstDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // The Sunday offset plus 7 days: the day after this week's Saturday.
                weekDay = weekDay.AddDays(Convert.ToDouble(0 - Convert.ToInt16(DateTime.Now.DayOfWeek)) + 7);
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取当下周的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextWeekLastDay()
        {
            try
            {
                DateTime weekDay = DateTime.Now;
                // The Saturday offset plus 7 days gives the next week's Saturday.
                weekDay = weekDay.AddDays(Convert.ToDouble(6 - Convert.ToInt16(DateTime.Now.DayOfWeek)) + 7);
                return weekDay.ToShortDateString();
            }
            catch (Exception)
            { throw; }
        }

        #endregion

        #region 获取月份的时间段

        /// <summary>
        /// 获取当前月份的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentMonthFirstDay()
        {
            try
            {
                // "yyyy-MM-01" builds the 1st of the current month as yyyy-MM-dd text.
                // DateTime.Parse reads it back, and the result is reprinted in the culture's short
                // date.
                return DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取当前月份的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentMonthLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-MM-01"));
                // From the 1st, one month ahead and one day back gives the last day: a month
                // starting on the 1st of February goes to the 1st of March, then back to the 28th
                // or 29th.
                newTime = newTime.AddMonths(1);
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取上个月的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeMonthFirstDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = newTime.AddMonths(-1);
                // Returns the raw "yyyy-MM-01" text rather than the culture short date.
                // AddMonths(-1) clamps a 31st to the previous month's last day, so the month is
                // still the right one.
                return newTime.ToString("yyyy-MM-01");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取上个月的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeMonthLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-MM-01"));
                // The 1st of the current month minus one day is the last day of the previous
                // month, including across a year boundary.
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取下个月的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextMonthFirstDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-MM-01"));
                // Starting from the 1st, AddMonths never has to clamp, so the result is always the
                // 1st of the next month.
                newTime = newTime.AddMonths(1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取下个月的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextMonthLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-MM-01"));
                // Two months ahead of the 1st, then back a day: in November this reaches the 1st
                // of January of the next year, then the 31st of December.
                newTime = newTime.AddMonths(2);
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region 获取年份的时间范围

        /// <summary>
        /// 获取今年的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentYearFirstDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                // "yyyy-01-01" fixes the month and day, leaving only the current year.
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取今年的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentYearLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                newTime = newTime.AddYears(1);
                // The 1st of January of next year minus one day is the 31st of December of this
                // year.
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取去年的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeYearFirstDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                // Moving the 1st of January back a year cannot clamp, so the result is the 1st of
                // January of last year.
                newTime = newTime.AddYears(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取去年的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetBeforeYearLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                // The day before this year's 1st of January is the 31st of December of last year.
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取明年的第一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextYearFirstDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                // The 1st of January of the current year moved ahead one year.
                newTime = newTime.AddYears(1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取明年的最后一天
        /// </summary>
        /// <returns></returns>
        public static string GetNextYearLastDay()
        {
            try
            {
                DateTime newTime = DateTime.Now;
                newTime = DateTime.Parse(newTime.ToString("yyyy-01-01"));
                newTime = newTime.AddYears(2);
                // Two years ahead, then back a day, gives the 31st of December of next year.
                newTime = newTime.AddDays(-1);
                return newTime.ToShortDateString();
            }
            catch (Exception)
            {
                throw;
            }
        }


        #endregion

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            // Milliseconds since the Unix epoch. UtcNow keeps the difference free of the local
            // offset, and TimeSpan subtraction ignores the epoch's Unspecified Kind.
            // Convert.ToInt64 rounds the fractional milliseconds.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime ConvertStringToDateTime(string timeStamp)
        {
            // The epoch is taken in UTC and the sum is shifted to local time, so the result is a
            // local DateTime with the offset of its own date.
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending four zeros multiplies a millisecond timestamp by 10,000, turning it into
            // ticks: "1500" gives 15,000,000 ticks, which is 1.5 s. long.Parse throws on non-digit
            // input.
            long lTime = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow).ToLocalTime();
        }
    }
}
