/*
 * Maps a network request id to a canned JSON reply string held in a static dictionary, which
 * GetTestData looks up.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace DrareTra.Net
{
    public class NetTestData
    {
        public static Dictionary<string, string> m_TestDataDict = new Dictionary<string, string>()
        {
            {"pcUserLogin", @" {'msg':'用户认证成功','code':0,'AccessToken':'ACCESS_TOKEN_PLACEHOLDER','BindAccount':'BIND_ACCOUNT_PLACEHOLDER'}" }, };

        public static string GetTestData(string pNetId)
        {
            string testData = string.Empty;
            // An unknown id yields null rather than an empty string, because TryGetValue resets
            // testData to its default.
            m_TestDataDict.TryGetValue(pNetId, out testData);
            return testData;
        }
    }
}
