namespace IxmeFen.Models.DataModel.TalleVia
{
    /// <summary>
    /// 云涛埋点记录：事件字段由 AddTalleViaLog 填写，本机与应用字段由 SendTalleViaLog 填写
    /// </summary>
    public class TalleViaLogModel
    {
        /// <summary>事件时间 yyyyMMdd-HHmmss.fff</summary>
        public string pt;
        /// <summary>设备编号</summary>
        public string dc;
        /// <summary>事件编号</summary>
        public string fty;
        /// <summary>接口地址</summary>
        public string url;
        /// <summary>事件名</summary>
        public string ctid;
        /// <summary>唯一码</summary>
        public string ri;
        /// <summary>返回码</summary>
        public int rt;
        /// <summary>返回信息</summary>
        public string msg;
        /// <summary>请求耗时（秒）</summary>
        public long tt;
        /// <summary>HTTP 状态码</summary>
        public int hs;
        /// <summary>是否超时</summary>
        public int wt;
        /// <summary>播放耗时</summary>
        public long td;
        /// <summary>连接耗时</summary>
        public long tdi;
        /// <summary>扩展内容</summary>
        public object et;
        public string appid;
        /// <summary>客户端类型</summary>
        public string ct;
        /// <summary>版本</summary>
        public string vs;
        /// <summary>渠道</summary>
        public string ch;
        public string ip;
        public string mac;
        /// <summary>分辨率</summary>
        public string scrrs;
        /// <summary>屏幕尺寸</summary>
        public string scrsz;
        /// <summary>操作系统</summary>
        public string osty;
        public string osvs;
        /// <summary>CPU 总占用</summary>
        public float totalcu;
        /// <summary>本进程 CPU 占用</summary>
        public double procu;
        /// <summary>物理内存</summary>
        public long totalms;
        /// <summary>本进程内存</summary>
        public long proms;
        /// <summary>可用内存</summary>
        public long freems;
        /// <summary>上报时间</summary>
        public string ut;
        /// <summary>用户</summary>
        public string uid;
    }
}
