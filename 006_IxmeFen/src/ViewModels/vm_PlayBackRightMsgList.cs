using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DrareTra.Event;
using IxmeFen.Event;
using IxmeFen.Net;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 回放页右侧的告警消息列表：当天的告警（NotifySendMsgList），条数交给回放页（NotifyGetMsgCount），
    /// 由告警按钮展开（NotifyShowMsgList），点一条跳到那个时间播放（NotifyAxisDateChange）
    /// </summary>
    public class vm_PlayBackRightMsgList : ViewModelBase
    {
        private ObservableCollection<NetDataSendMsgListModel> _msgList = new ObservableCollection<NetDataSendMsgListModel>();
        /// <summary>
        /// 当天的告警消息
        /// </summary>
        public ObservableCollection<NetDataSendMsgListModel> MsgList
        {
            get { return _msgList; }
            set { _msgList = value; OnPropertyChanged(() => MsgList); }
        }

        private bool _isShowMsgList = false;
        /// <summary>
        /// 是否显示列表
        /// </summary>
        public bool IsShowMsgList
        {
            get { return _isShowMsgList; }
            set { _isShowMsgList = value; OnPropertyChanged(() => IsShowMsgList); }
        }

        private NetDataSendMsgListModel _playingMsg;
        /// <summary>
        /// 正在回放的告警（列表中选中的一行），拖动时间轴后为空
        /// </summary>
        public NetDataSendMsgListModel PlayingMsg
        {
            get { return _playingMsg; }
            set { _playingMsg = value; OnPropertyChanged(() => PlayingMsg); }
        }

        /// <summary>
        /// 点击后等待回放页确认有对应云存的告警
        /// </summary>
        private NetDataSendMsgListModel _clickedMsg;

        public CommandBase MsgClickCommand { get; set; }
        public CommandBase CloseCommand { get; set; }

        public vm_PlayBackRightMsgList()
        {
            MsgClickCommand = new CommandBase(MsgClickExcute);
            CloseCommand = new CommandBase(obj => IsShowMsgList = false);

            EventMgr.AddListener(EventId.NotifyShowMsgList, CallBackShowMsgList);
            EventMgr.AddListener(EventId.NotifySendMsgList, CallBackSendMsgList);
            EventMgr.AddListener(EventId.NotifyMsgIsPlayingChange, CallBackMsgIsPlayingChange);
            EventMgr.AddListener(EventId.NotifyIsContractDateTime, CallBackIsContractDateTime);
        }

        /// <summary>
        /// 点一条告警：回放页在当天的区块里找这个时间并播放
        /// </summary>
        void MsgClickExcute(object obj)
        {
            NetDataSendMsgListModel msg = obj as NetDataSendMsgListModel;
            if (msg == null)
                return;
            _clickedMsg = msg;
            EventMgr.TriggerEvent(EventId.NotifyAxisDateChange, msg.AlarmDateTime);
        }

        void CallBackShowMsgList(object pArgs)
        {
            Application.Current.Dispatcher.Invoke(() => IsShowMsgList = (bool)pArgs);
        }

        /// <summary>
        /// 当天的告警：换掉列表，告警时间交给回放页（条数与告警按钮）
        /// </summary>
        void CallBackSendMsgList(object pArgs)
        {
            List<NetDataSendMsgListModel> datas = pArgs as List<NetDataSendMsgListModel> ?? new List<NetDataSendMsgListModel>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                _clickedMsg = null;
                PlayingMsg = null;
                MsgList = new ObservableCollection<NetDataSendMsgListModel>(datas);
            });
            EventMgr.TriggerEvent(EventId.NotifyGetMsgCount, datas.Select(t => t.AlarmDateTime).ToList());
        }

        /// <summary>
        /// 回放位置变了：那个时间的告警为正在回放，DateTime.MinValue（拖动时间轴）为没有
        /// </summary>
        void CallBackMsgIsPlayingChange(object pArgs)
        {
            DateTime time = (DateTime)pArgs;
            Application.Current.Dispatcher.Invoke(() => PlayingMsg = MsgList.FirstOrDefault(t => t.AlarmDateTime == time));
        }

        /// <summary>
        /// 回放页找到了点击的告警所在的云存
        /// </summary>
        void CallBackIsContractDateTime(object pArgs)
        {
            if ((bool)pArgs)
            {
                Application.Current.Dispatcher.Invoke(() => PlayingMsg = _clickedMsg);
            }
        }
    }
}
