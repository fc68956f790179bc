using System.Collections.Generic;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Net;
using IxmeFen.Net;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 解绑设备：确认窗口 frmUntyingDeviceInfo；确定后请求 S_UnbindDevice，成功时关窗（Show 返回 true）并通知设备已解绑，
    /// 失败时提示服务器信息，窗口不关
    /// </summary>
    public class vm_UntyingDeviceInfo : ViewModelBase
    {
        private static vm_UntyingDeviceInfo instance = null;
        private static readonly object padlock = new object();
        public static vm_UntyingDeviceInfo GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new vm_UntyingDeviceInfo();
                }
                return instance;
            }
        }

        private vm_UntyingDeviceInfo()
        {
            EventMgr.AddListener(S_UnbindDevice._ID, CallBackUnbindDevice);
        }

        /// <summary>
        /// 要解绑的设备行，Show 之前设置
        /// </summary>
        public vm_SettingsMenuCtlModel _SettingsMenuCtlModel { get; set; }

        private Views.frmUntyingDeviceInfo frmUntyingDeviceInfo;

        public bool? Show()
        {
            frmUntyingDeviceInfo = new Views.frmUntyingDeviceInfo();
            frmUntyingDeviceInfo.DataContext = _SettingsMenuCtlModel;
            return frmUntyingDeviceInfo.ShowDialog();
        }

        /// <summary>
        /// 确定解绑
        /// </summary>
        public void Untying()
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
            HttpMgr.SendPost(S_UnbindDevice._ID, S_UnbindDevice._URL, paramDic);
        }

        private void CallBackUnbindDevice(object pArg)
        {
            S_UnbindDevice info = pArg as S_UnbindDevice;
            if (info == null)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (info.code == 0)
                {
                    frmUntyingDeviceInfo.DialogResult = true;
                    PageActions.UnboundCamera(_SettingsMenuCtlModel.DeviceCode);
                }
                else
                {
                    MessageBox_Ext.Show(info.msg);
                }
            });
        }
    }
}
