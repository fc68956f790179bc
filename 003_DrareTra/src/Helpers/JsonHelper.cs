using Newtonsoft.Json;

namespace DrareTra.Helpers
{
    /// <summary>
    /// JSON 序列化（Newtonsoft.Json；honours [DataContract]/[DataMember]）
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 对象转 JSON，pIndented 为 false 时不换行缩进
        /// </summary>
        public static string JsonSerializerByObj(object pObj, bool pIndented = true)
        {
            return JsonConvert.SerializeObject(pObj, pIndented ? Formatting.Indented : Formatting.None);
        }

        /// <summary>
        /// JSON 转对象
        /// </summary>
        public static T JsonDeserializeByObj<T>(string pJson)
        {
            return JsonConvert.DeserializeObject<T>(pJson);
        }
    }
}
