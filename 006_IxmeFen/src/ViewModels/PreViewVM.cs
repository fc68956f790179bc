using System;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.UserInfors;
using IxmeFen.Event;
using IxmeFen.SaveData;
using IxmeFen.Views;
using IxmeFen.Views.MultiLivePlay;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 实时预览页：设备列表要播放的设备交给宫格，宫格随单/四画面（CommonBase.ChooseSquared）切换，
    /// EventId.ToMultiLivingFullScreen 打开/关闭全屏窗口
    /// </summary>
    public class PreViewVM : ViewModelBase
    {
        private readonly PreViewCtl m_View;

        private PreviewLivePlayFullScreenWindow m_FullScreenWindow;

        public PreViewVM(PreViewCtl view)
        {
            m_View = view;
            this.MyBase = ((TY_MainWindow)Application.Current.MainWindow).CommonBase;

            SquaredAction.UserToMultiPlayHandler = this.UserToMultiPlay;
            EventMgr.AddListener(EventId.NotifySquaredInt, this.OnNotifySquaredInt);
            EventMgr.AddListener(EventId.ToMultiLivingFullScreen, this.OnToMultiLivingFullScreen);
            this.OnNotifySquaredInt(null);
        }

        /// <summary>
        /// 在第 frame 个宫格（-1：空闲的或选中的宫格）播放设备
        /// </summary>
        /// <param name="isSetResolution">user 已带分辨率；否则用宫格数对应的默认分辨率</param>
        /// <param name="isFirstOpen">恢复上次播放的设备：宫格已在播放该设备时不再重开</param>
        private void UserToMultiPlay(UserInfor user, int frame, bool isSetResolution, bool isFirstOpen)
        {
            if (string.IsNullOrWhiteSpace(user?.uid))
                return;
            m_View.Dispatcher.Invoke(() =>
            {
                var ctr = m_View.multiLivePlayersCtr;
                VlcPlayerBlockItemVM block = frame < 0 ? ctr.GetNextPlayBlockItem() : ctr.GetPlayBlockItem(frame);
                if (block == null)
                    return;
                string lastUid = block.PlayInfo?.uid;
                if (isFirstOpen && lastUid == user.uid)
                    return;
                if (!isSetResolution)
                    user.resolution = (int)VlcPlayerBlockItemVM.DefaultSettingResolution;

                // 宫格换了设备：原设备取消列表高亮
                if (!string.IsNullOrEmpty(lastUid) && lastUid != user.uid)
                    EventMgr.TriggerEvent(EventId.StopPlayDevice, lastUid);
                SaveMgr.data.playDevice.SetPlayDevice(block.Id, user.uid);
                SaveMgr.Save();
                EventMgr.TriggerEvent(EventId.StartPlayDevice, user.uid);
                _ = block.OpenDevice(user);
            });
        }

        /// <summary>
        /// 画面布局变了：宫格数与标签跟着变
        /// </summary>
        private void OnNotifySquaredInt(object pArgs)
        {
            m_View.Dispatcher.Invoke(() =>
            {
                int mode = this.MyBase.ChooseSquared == "Squared1" ? 1 : 4;
                if (m_View.multiLivePlayersCtr.Mode != mode)
                    m_View.multiLivePlayersCtr.SwitchMode(mode);
                m_View.SquaredLabel.Text = mode == 1 ? "单画面" : "四画面";
            });
        }

        /// <summary>
        /// true：宫格移到全屏窗口；false：关闭全屏窗口（宫格移回 brMLBlocks）
        /// </summary>
        private void OnToMultiLivingFullScreen(object pArgs)
        {
            bool isFullScreen = Convert.ToBoolean(pArgs);
            m_View.Dispatcher.Invoke(() =>
            {
                if (!isFullScreen)
                {
                    m_FullScreenWindow?.Close();
                    return;
                }
                if (m_FullScreenWindow != null)
                    return;
                m_FullScreenWindow = new PreviewLivePlayFullScreenWindow(m_View.multiLivePlayersCtr);
                m_FullScreenWindow.Closed += (s, e) => m_FullScreenWindow = null;
                m_FullScreenWindow.Show();
            });
        }
    }
}
