/*
 * A view-model for one camera entry in a device list. It holds the ddns, uid, userName and
 * password strings, a display name, highlight, online, selected and hover state, a cloud status
 * number and five icon images. Each property setter passes a lambda naming the property to the
 * base class's OnPropertyChanged so that bound views refresh. DisplayName notifies only when the
 * text really changes. The other notifying setters fire on every assignment, and IsSDKDevice never
 * notifies.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra;

namespace IxmeFen.ViewModels
{
    public class CameraItemVM : ViewModelBase
    {
        /// <summary>
        /// These backing fields are public, so code that assigns them directly skips the change
        /// notification and bound views keep the old value; assign through the properties instead.
        /// </summary>
        public string _ddns;
        public string _uid;
        public string _userName;
        public string _password;
        public string ddns
        {
            get { return _ddns; }
            set { _ddns = value; this.OnPropertyChanged(() => this.ddns); }
        }
        public string uid
        {
            get { return _uid; }
            set { _uid = value; this.OnPropertyChanged(() => this.uid); }
        }
        public string userName
        {
            get { return _userName; }
            set { _userName = value; this.OnPropertyChanged(() => this.userName); }
        }
        public string password
        {
            get { return _password; }
            set { _password = value; this.OnPropertyChanged(() => this.password); }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        private string displayName;
        /// <summary>
        /// DisplayName is virtual, so a derived item can replace this getter and setter together
        /// with the equality guard.
        /// </summary>
        public virtual string DisplayName
        {
            get { return this.displayName; }
            set
            {
                // String != compares contents, so assigning the same text again raises no
                // PropertyChanged event.
                if (value != this.displayName)
                {
                    this.displayName = value;
                    this.OnPropertyChanged(() => this.DisplayName);
                }
            }
        }

        /// <summary>
        /// 是否高亮
        /// </summary>
        public bool _isHighlight;
        /// <summary>
        /// IsHighlight notifies on every set, even when the value is the same as before.
        /// </summary>
        public bool IsHighlight
        {
            get { return _isHighlight; }
            set { _isHighlight = value; this.OnPropertyChanged(() => this.IsHighlight); }
        }

        /// <summary>
        /// 在线状态
        /// </summary>
        public string _onlineStatus = "在线";
        /// <summary>
        /// The online text stays at its initial literal until the setter assigns another string; no
        /// code here derives it from other state.
        /// </summary>
        public string OnlineStatus
        {
            get { return _onlineStatus; }
            set { _onlineStatus = value; this.OnPropertyChanged(() => this.OnlineStatus); }
        }

        /// <summary>
        /// cloudActiveStatus is a bare public field that starts at -1, with no property wrapping
        /// it, so changing it raises no notification.
        /// </summary>
        public int cloudActiveStatus = -1;

        /// <summary>
        /// Each item builds its own BitmapImage from a pack URI relative to the IxmeFen assembly,
        /// so the image files must be built as resources of that assembly.
        /// </summary>
        public ImageSource _iconSource = new BitmapImage(new System.Uri("/IxmeFen;component/Images/iCON_Divers_online_normal.png", System.UriKind.Relative));
        /// <summary>
        /// Each item creates its own instances of these bitmaps, so every CameraItemVM in a list
        /// loads its own four status icons plus the selected image.
        /// </summary>
        public ImageSource _iconSource_Hover = new BitmapImage(new System.Uri("/IxmeFen;component/Images/iCON_Divers_online_hover.png", System.UriKind.Relative));
        public ImageSource _iconSource_OffLine = new BitmapImage(new System.Uri("/IxmeFen;component/Images/iCON_Divers_normal.png", System.UriKind.Relative));
        public ImageSource _iconSource_OffLine_Hover = new BitmapImage(new System.Uri("/IxmeFen;component/Images/iCON_Divers_offline_hover.png", System.UriKind.Relative));

        /// <summary>
        /// The selected image points to the same file as the online hover icon, but it is a
        /// separate BitmapImage object.
        /// </summary>
        public ImageSource _selectedImg = new BitmapImage(new System.Uri("/IxmeFen;component/Images/iCON_Divers_online_hover.png", System.UriKind.Relative));
        /// <summary>
        /// 图片地址
        /// </summary>
        public ImageSource IconSource
        {
            get { return _iconSource; }
            set { _iconSource = value; this.OnPropertyChanged(() => this.IconSource); }
        }
        public ImageSource IconSource_Hover
        {
            get { return _iconSource_Hover; }
            set { _iconSource_Hover = value; this.OnPropertyChanged(() => this.IconSource_Hover); }
        }            
        public ImageSource IconSource_OffLine
        {
            get { return _iconSource_OffLine; }
            set { _iconSource_OffLine = value; this.OnPropertyChanged(() => this.IconSource_OffLine); }
        }
        public ImageSource IconSource_OffLine_Hover
        {
            get { return _iconSource_OffLine_Hover; }
            set { _iconSource_OffLine_Hover = value; this.OnPropertyChanged(() => this.IconSource_OffLine_Hover); }
        }
        public ImageSource SelectedImg
        {
            get { return _selectedImg; }
            set { _selectedImg = value; this.OnPropertyChanged(() => this.SelectedImg); }
        }

        private bool isSelected = false;
        /// <summary>
        /// IsSelected and IsMouseOver notify on every assignment, so setting the same value again
        /// still re-runs the bindings.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value;  this.OnPropertyChanged(() => this.IsSelected); }
        }

        private bool isMouseOver = false;
        public bool IsMouseOver
        {
            get { return isMouseOver; }
            set { isMouseOver = value; this.OnPropertyChanged(() => this.IsMouseOver); }
        }

        public bool _isSDKDevice = false;                   
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so bound views
        /// are not told when the flag changes.
        /// </summary>
        public bool IsSDKDevice
        {
            get { return _isSDKDevice; }
            set { _isSDKDevice = value; }
        }
    }
}
