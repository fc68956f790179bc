/*
 * Runs a modal dialog that renames a device, and every GetInstance call returns the same
 * controller for it. Show copies the device fields from the settings model into this object's
 * bound properties, sets this object as the data context of a new window and blocks until the
 * window closes. OK checks the typed name, registers a reply callback and posts the name change
 * with HttpMgr. On a zero reply code the callback writes the name back to the settings model,
 * closes the dialog with a true result and passes the rename to PageActions; otherwise it shows
 * the returned message. _SettingsMenuCtlModel must be assigned before Show, because Show reads
 * from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Input;

namespace IxmeFen.ViewModels
{
    public class vm_EditDeviceInfo : ViewModelBase
    {
        /// <summary>
        /// Shared settings model: the source of the values shown in the dialog, and the place where
        /// a confirmed new name is stored.
        /// </summary>
        vm_SettingsMenuCtlModel settingsMenuCtlModel;
        public string _devicetypeName;
        public string _devicecode;
        public string _deviceName;
        public string _deviceVersion;

        public vm_SettingsMenuCtlModel _SettingsMenuCtlModel
        {
            get { return settingsMenuCtlModel; }
            set
            {
                settingsMenuCtlModel = value;
                this.OnPropertyChanged("_SettingsMenuCtlModel");
            }
        }

        /// <summary>
        /// Created lazily by GetInstance. The lock makes concurrent first calls still share one
        /// object.
        /// </summary>
        private static vm_EditDeviceInfo instance = null;
        private static readonly object padlock = new object();
        public static vm_EditDeviceInfo GetInstance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new vm_EditDeviceInfo();
                }
                return instance;
            }
        }

        public vm_EditDeviceInfo()
        {

        }

        /// <summary>
        /// Holds the window from the latest Show call. The button and mouse handlers act on this
        /// window.
        /// </summary>
        private Views.frmEditDeviceInfo frmEditDeviceInfo;

        public System.Nullable<bool> Show()
        {
            frmEditDeviceInfo = new Views.frmEditDeviceInfo();
            // The copies and the DataContext assignment run on the UI dispatcher, so the change
            // notifications are raised on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                DeviceName = _SettingsMenuCtlModel.DeviceName;
                DeviceCode = _SettingsMenuCtlModel.DeviceCode;
                DeviceTypeName = _SettingsMenuCtlModel.DeviceTypeName;
                DeviceVersion = _SettingsMenuCtlModel.DeviceVersion;

                frmEditDeviceInfo.DataContext = this;
            });
            // Blocks until the dialog closes. The result is true only after a successful rename,
            // and false after Cancel or the close button.
            return frmEditDeviceInfo.ShowDialog();
        }

        public void frmEditDeviceInfo_Load(object sender, RoutedEventArgs e)
        {

        }

        public void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            frmEditDeviceInfo.DialogResult = false;
            frmEditDeviceInfo.Close();
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The name is trimmed before this check. An empty or all-space name shows a message
            // and sends no request.
            if (string.IsNullOrWhiteSpace(frmEditDeviceInfo.txtDeviceName.Text.Trim()))
            {
                MessageBox_Ext.Show("请输入设备名称！");
                return;
            }

            // The callback is removed and then added again under the change-name ID, so it is
            // registered before the request below is sent.
            DrareTra.Event.EventMgr.RemoveListener(IxmeFen.Net.S_ChangeDeviceName._ID, CallBackChangeDeviceName);
            DrareTra.Event.EventMgr.AddListener(IxmeFen.Net.S_ChangeDeviceName._ID, new DrareTra.Event.EventCallBack(CallBackChangeDeviceName));
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("newDeviceName", frmEditDeviceInfo.txtDeviceName.Text.Trim());
            // Takes the device code from the settings model, not from the displayed DeviceCode
            // property.
            paramDic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
            DrareTra.Net.HttpMgr.SendPost(IxmeFen.Net.S_ChangeDeviceName._ID, IxmeFen.Net.S_ChangeDeviceName._URL, paramDic);
        }

        private void CallBackChangeDeviceName(object pArg)
        {
            // A null reply, or one whose text is blank, leaves everything unchanged and keeps the
            // dialog open.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            Net.S_ChangeDeviceName info = (pArg as Net.S_ChangeDeviceName);

            // A code of 0 counts as success. Any other code shows the reply's msg.
            if (info.code == 0)
            {
                // Runs on the UI thread because it reads the textbox and sets the window result.
                // Setting DialogResult to true closes the modal window, and Show then returns
                // true.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _SettingsMenuCtlModel.DeviceName = frmEditDeviceInfo.txtDeviceName.Text.Trim();
                    frmEditDeviceInfo.DialogResult = true;

                    // Sends the device code and the new name onward, so the camera's displayed
                    // name can follow the change.
                    DrareTra.Actions.PageActions.ChangeCameraName(_SettingsMenuCtlModel.DeviceCode, _SettingsMenuCtlModel.DeviceName);
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => MessageBox_Ext.Show(info.msg));
            }
        }

        public void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window while the left mouse button is held on it.
            frmEditDeviceInfo.DragMove();
        }

        /// <summary>
        /// The hover, normal and pressed images are swapped on the close button. The sender is
        /// expected to be an Image.
        /// </summary>
        public void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_hover.png"));
        }

        public void btnClose_Leave(object sender, MouseEventArgs e)
        {
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_normal.png"));
        }

        public void btnClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/btn_Close_click.png"));
        }

        public void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var parent = (((sender as System.Windows.Controls.Image).Parent) as System.Windows.Controls.Grid).Parent;
            // Closing with the close button gives the same false result as Cancel.
            frmEditDeviceInfo.DialogResult = false;
            frmEditDeviceInfo.Close();
        }
        #region PropertyChanged
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceTypeName
        {
            get { return _devicetypeName; }
            set
            {
                _devicetypeName = value;
                OnPropertyChanged("DeviceTypeName");
            }
        }

        /// <summary>
        /// 设备SN
        /// </summary>
        public string DeviceCode
        {
            get { return _devicecode; }
            set
            {
                _devicecode = value;
                OnPropertyChanged("DeviceCode");
            }
        }

        /// <summary>
        /// 设备固件版本
        /// </summary>
        public string DeviceVersion
        {
            get { return _deviceVersion; }
            set
            {
                _deviceVersion = value;
                OnPropertyChanged("DeviceVersion");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into a local first, so an unsubscribe that happens between the
            // null check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
