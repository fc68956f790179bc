/*
 * Keeps mute and volume settings per int index in m_ItemDict. Each setter updates the existing
 * item, or on first use of an index adds a new item that starts from default values.
 */
using System;
using System.Collections.Generic;

namespace IxmeFen.RunData
{
    public class DeviceMenuItem
    {
        public int Index = 0;
        public bool IsMute = false;
        /// <summary>
        /// A new item starts unmuted at volume 50, so calling SetMute on a fresh index leaves its
        /// volume at 50.
        /// </summary>
        public double VolumnValue = 50;
    }

    public class DeviceMenu
    {
        public Dictionary<int, DeviceMenuItem> m_ItemDict = new Dictionary<int, DeviceMenuItem>();

        /// <summary>
        /// The item's Index field is written neither here nor in SetVolumn, so it keeps 0 whatever
        /// key the item is stored under.
        /// </summary>
        public void SetMute(int pIndex, bool IsMute)
        {
            DeviceMenuItem item = null;
            if (m_ItemDict.TryGetValue(pIndex, out item))
            {
                item.IsMute = IsMute;
                return;
            }
            item = new DeviceMenuItem();
            item.IsMute = IsMute;
            m_ItemDict.Add(pIndex, item);
        }

        public void SetVolumn(int pIndex, double VolumnValue)
        {
            DeviceMenuItem item = null;
            if (m_ItemDict.TryGetValue(pIndex, out item))
            {
                item.VolumnValue = VolumnValue;
                return;
            }
            item = new DeviceMenuItem();
            item.VolumnValue = VolumnValue;
            m_ItemDict.Add(pIndex, item);
        }
    }
}
