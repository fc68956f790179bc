/*
 * Static hub for time-axis events. Its wrapper methods raise a time change, a playback-region
 * clear or a set-to-zero time. Each one invokes the matching public static delegate, and does
 * nothing when no delegate is attached.
 */
using System;

namespace DrareTra.Actions
{
    /// <summary>
    /// 时轴时间变更委托
    /// </summary>
    public class AxisTimeAction
    {
        //时轴时间改变
        public static Action<DateTime> OnAxisTimeChangedHandler;

        //时轴清理回放区域
        public static Action OnAxisRegionClearHandler;

        //时轴设置为000
        public static Action<DateTime> OnAxisTime000Handler;

        public static void OnAxisTimeChanged(DateTime t)
        {
            OnAxisTimeChangedHandler?.Invoke(t);
        }

        public static void OnAxisRegionClear()
        {
            OnAxisRegionClearHandler?.Invoke();
        }

        public static void OnAxisTime000(DateTime t)
        {
            OnAxisTime000Handler?.Invoke(t);
        }
    }
}
