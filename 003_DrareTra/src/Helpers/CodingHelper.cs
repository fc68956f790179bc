using System.Collections.Concurrent;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 线程间缓存：a value left under a key by one thread for another to pick up
    /// </summary>
    public class CodingHelper
    {
        private static readonly ConcurrentDictionary<string, object> m_CacheDict = new ConcurrentDictionary<string, object>();

        public static void SetCache(string pKey, object pValue)
        {
            m_CacheDict[pKey] = pValue;
        }

        /// <summary>
        /// 取缓存，没有时为 null
        /// </summary>
        public static object GetCache(string pKey)
        {
            object value;
            m_CacheDict.TryGetValue(pKey, out value);
            return value;
        }

        /// <summary>
        /// 取出并移除缓存
        /// </summary>
        public static object PopCache(string pKey)
        {
            object value;
            m_CacheDict.TryRemove(pKey, out value);
            return value;
        }
    }
}
