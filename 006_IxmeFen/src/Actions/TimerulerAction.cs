/*
 * Relays arrays of NetDataVideoCloud to whatever delegate is assigned to the static
 * RevNetDataVideoCloudHandler, passing the array through unchanged.
 */
using System;
using IxmeFen.Net;

namespace IxmeFen.Actions
{
    /// <summary>
    /// 租赁延期
    /// </summary>
    public class TimerulerAction
    {
        /// <summary>
        /// 接收租赁延期
        /// </summary>
        public static Action<NetDataVideoCloud[]> RevNetDataVideoCloudHandler;

        /// <summary>
        /// 接收最新录像
        /// </summary>
        /// <param name="r"></param>
        public static void GetNetDataVideoCloud(NetDataVideoCloud[] r)
        {
            // With no handler assigned, incoming data is silently dropped.
            if (RevNetDataVideoCloudHandler != null)
            {
                RevNetDataVideoCloudHandler(r);
            }
        }
    }
}
