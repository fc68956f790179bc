/*
 * Keeps a static table of at most five downloads keyed by positive int handles. CreateDownLoad
 * builds a DownLoadItem from the URL, save path, user token and callbacks and returns its handle,
 * or 0 when the table is full. StartDownLoad and CancelDownLoad look a handle up and forward the
 * call to its item, and _DeleteDownLoad removes the handle to free a slot; all three ignore
 * handles of 0 or below. ClearWebClient cancels every item, disposes its web client and empties
 * the table.
 */
using System.Collections.Generic;

namespace DrareTra.DownLoad
{
    public class DownLoadMgr
    {
        private static int DownLoadMaxCount = 5;
        private static int m_Index = 0;
        private static Dictionary<int, DownLoadItem> m_DownLoadDict = new Dictionary<int, DownLoadItem>();

        public static Dictionary<object, string> DownLoadObjectList = new Dictionary<object, string>();

        public static int CreateDownLoad(string pURL, string pSavePath, object pUserToken, DownLoadProgress pProgressCB, DownLoadCompleted pCompletedCB)
        {
            // Every stored item counts, whether started or finished, so a sixth call returns 0
            // until _DeleteDownLoad or ClearWebClient frees a slot.
            if (m_DownLoadDict.Count >= DownLoadMaxCount)
                return 0;

            int _Index = GetNextIndex();
            DownLoadItem _Download = new DownLoadItem(_Index, pURL, pSavePath, pUserToken, pProgressCB, pCompletedCB);
            m_DownLoadDict[_Index] = _Download;
            return _Index;
        }

        /// <summary>
        /// 清理web客户端后续不可使用
        /// </summary>
        public static void ClearWebClient()
        {
            if (m_DownLoadDict.Count > 0)
            {
                foreach (var item in m_DownLoadDict)
                {
                    CancelDownLoad(item.Key);
                    item.Value.m_WebClient.Dispose();
                    item.Value.m_WebClient = null;
                }
                m_DownLoadDict.Clear();
            }
        }


        public static int CreateAndStartDownLoad(string pURL, string pSavePath, object pUserToken, DownLoadProgress pProgressCB, DownLoadCompleted pCompletedCB)
        {
            if (m_DownLoadDict.Count >= DownLoadMaxCount)
                return 0;

            // A 0 returned from a full table passes into StartDownLoad, which ignores it, and 0
            // comes back to the caller.
            int _Index = CreateDownLoad(pURL, pSavePath, pUserToken, pProgressCB, pCompletedCB);
            StartDownLoad(_Index);
            return _Index;
        }

        public static void StartDownLoad(int pHandle)
        {
            if (pHandle <= 0)
                return;

            DownLoadItem _Download = null;
            if (m_DownLoadDict.TryGetValue(pHandle, out _Download))
            {
                _Download?.StartDownLoad();
            }
        }

        public static void CancelDownLoad(int pHandle)
        {
            if (pHandle <= 0)
                return;
            DownLoadItem _Download = null;
            if (m_DownLoadDict.TryGetValue(pHandle, out _Download))
            {
                _Download?.Cancel();
            }
        }

        public static void _DeleteDownLoad(int pHandle)
        {
            if (pHandle <= 0)
                return;
            m_DownLoadDict.Remove(pHandle);
        }

        static int GetNextIndex()
        {
            // Handles run 1, 2, 3 and so on. After int.MaxValue the counter resets to 0, so the
            // next handle is 1 again.
            if (m_Index >= int.MaxValue)
                m_Index = 0;
            ++m_Index;
            return m_Index;
        }

    }
}
