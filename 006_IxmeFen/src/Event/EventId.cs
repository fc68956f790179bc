namespace IxmeFen.Event
{
    /// <summary>
    /// Event ids are grouped by hundreds: 100s for loading and preview, 200s for screen layout,
    /// 500s for capture buttons and 600s for playback. A new id must differ from every other one,
    /// because events are told apart by this number alone.
    /// </summary>
    class EventId
    {
        ///////////////////
        /// 用户资料加载
        ///////////////////
        /// <summary>
        /// 子设备信息
        /// </summary>
        public static int AllDevice = 100;

        /// <summary>
        /// Sent when a device's online state is known. It pairs with DeviceItem.lineState.
        /// </summary>
        public static int DeviceLineState = 101;
        //-----------------
        public static int AllVideoCloud = 102;
        /// <summary>
        /// Follows AllVideoCloud in the loading block, so its number is the next one up.
        /// </summary>
        public static int VideoCloudURL = 103;
        //-----------------
        /// <summary>
        /// 修改设备名称
        /// </summary>
        public static int UpdateDeviceName = 104;


        /////////////////
        /// 预览
        /////////////////
        /// <summary>
        /// 播放最后预览的设备
        /// </summary>
        public static int PlayLastDevice = 105;

        /// <summary>
        /// 关闭当前选中画面的设备预览
        /// </summary>
        public static int StopPlayDevice = 106;

        /// <summary>
        /// 更改最后选中的画面编号
        /// </summary>
        public static int SetLastSquare = 107;

        /// <summary>
        /// 播放设备
        /// </summary>
        public static int StartPlayDevice = 108;


        ////////////////
        /// 画面事件
        ////////////////
        /// <summary>
        /// 通知H5页面，切换画面了
        /// </summary>
        public static int SquaredSendMsg = 201;

        /// <summary>
        /// 通知分屏改变
        /// </summary>
        public static int NotifyFullSquared = 202;

        /// <summary>
        /// 通知H5页面，切换画面了
        /// </summary>
        public static int NotifySquaredInt = 203;

        /// <summary>
        /// 窗口关闭前通知
        /// </summary>
        public static int WindowClosing = 204;

        /// <summary>
        /// Uses the next free number in the 200 block, after the window-closing notice.
        /// </summary>
        public static int ToMultiLivingFullScreen = 205;


        ////////////////
        ///   画面按钮
        ////////////////
        /// <summary>
        /// 刷新拍照/录像按钮的样式
        /// </summary>
        public static int PreViewButtonRefresh = 501;

        /// <summary>
        /// 刷新拍照/录像按钮的样式,并将图标状态还原为初始状态
        /// </summary>
        public static int PreViewButtonRefreshClear = 502;



        ////////////////
        ///   视频回放
        ////////////////
        /// <summary>
        /// 通知设备列表中的视频片段的数量
        /// </summary>
        public static int NotifyGetMsgCount = 601;

        /// <summary>
        /// 通知显示视频列表
        /// </summary>
        public static int NotifyShowMsgList = 602;

        /// <summary>
        /// 通知时间轴插件回放消息列表
        /// </summary>
        public static int NotifySendMsgList = 603;

        /// <summary>
        /// NotifyAxisDateChange
        /// </summary>
        public static int NotifyAxisDateChange = 604;

        /// <summary>
        /// NotifyMsgIsPlayingChange
        /// </summary>
        public static int NotifyMsgIsPlayingChange = 605;

        /// <summary>
        /// 视频片段开始日期和结束日期是否是同一天
        /// </summary>
        public static int NotifyIsContractDateTime = 606;
    }
}
