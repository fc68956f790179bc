/*
 * Static event source for playback. One method announces that a package began playing and the
 * other that the left list changed; each invokes its delegate only when one is attached.
 */
using System;

namespace DrareTra.Actions
{
    /// <summary>
    /// 双击播放事件源
    /// </summary>
    public class PlayBackAction
    {
        public static Action NotifyPackageBeginPlayHandler;
        public static Action LeftListChangedHandler;

        public static void NotifyPackageBeginPlay()
        {
            NotifyPackageBeginPlayHandler?.Invoke();
        }

        /// <summary>
        /// 左侧列表改变。必须刷新
        /// </summary>
        public static void LeftListChanged()
        {
            LeftListChangedHandler?.Invoke();
        }
    }
}
