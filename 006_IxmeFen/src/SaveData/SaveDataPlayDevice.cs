/*
 * Tracks which device code sits in each play slot of allPlays, using empty strings as free slots,
 * along with the chosen layout name in ChooseSquared. SetPlayDevice writes or appends a slot. The
 * getters read by position or find the first filled slot. SaveSquare_1_Data blanks every slot
 * after the first filled one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxmeFen.SaveData
{
    public class SaveDataPlayDevice
    {
        public string ChooseSquared = "Squared1";
        public List<string> allPlays = new List<string>();
        public void SetPlayDevice( int pIndex, string pDeviceCode)
        {
            // A negative index empties every slot and then writes slot 0, or appends if the list
            // is empty, and it skips the duplicate check.
            if (pIndex < 0)
            {
                pIndex = 0;
                Clear();
            }
            else
            {
                if(allPlays.Contains(pDeviceCode) && !string.IsNullOrEmpty(pDeviceCode))
                {
                    return;
                }
            }

            // An index at or past the end appends instead: index 5 on a 2-item list writes
            // position 2.
            if (pIndex >= allPlays.Count)
            {
                allPlays.Add(pDeviceCode);

                return;
            }
            allPlays[pIndex] = pDeviceCode;
        }

        public string GetPlayDevice(int pIndex)
        {
            if (pIndex < 0)
            {
                return GetFirstPlayDevice();
            }

            if(pIndex >= allPlays.Count)
            {
                return string.Empty;
            }

            return allPlays[pIndex];
        }

        public string GetFirstPlayDevice()
        {
            for(var i=0;i<allPlays.Count;i++)
            {
                if(!string.IsNullOrEmpty(allPlays[i]))
                {
                    return allPlays[i];
                }
            }
            return string.Empty;
        }

        public bool DeviceInPlay(string pDeviceCode)
        {
            foreach (var temp in allPlays)
            {
                // pDeviceCode must not be null, because Equals is called on it; null entries in
                // the list simply never match.
                if (pDeviceCode.Equals(temp))
                {
                    return true;
                }
            }
            return false;
        }

        void Clear()
        {
            for (var i = 0; i < allPlays.Count; i++)
            {
                allPlays[i] = string.Empty;
            }
        }

        /// <summary>
        /// Blanks every slot after the first non-empty one, so ["", "a", "b"] becomes ["", "a",
        /// ""].
        /// </summary>
        public void SaveSquare_1_Data()
        {
            bool IsClear = false;
            for (var i = 0; i < allPlays.Count; i++)
            {
                if (IsClear)
                {
                    allPlays[i] = "";
                }
                if (!string.IsNullOrEmpty(allPlays[i]))
                {
                    IsClear = true;
                }
            }
        }
    }
}
