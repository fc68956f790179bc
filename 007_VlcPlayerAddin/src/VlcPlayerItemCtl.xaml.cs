/*
 * A WPF user control that hosts a Windows Forms picture box, whose window handle is given to a VLC
 * player as its render target. The constructor sets up the picture box and starts player
 * initialisation on a background task, which registers the state and trigger callbacks and then
 * sets HadInitPlayer. Those callbacks store the latest state and trigger arguments, and GetStatus
 * copies them into one shared status model, which the mouse handlers also stamp with click and
 * double-click flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using PictureBox = System.Windows.Forms.PictureBox;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Helpers;
using TELNERIO.VLCPlayerForm;

namespace VlcPlayerAddin
{
    /// <summary>
    /// VlcPlayerItemCtl.xaml 的交互逻辑
    /// </summary>
    public partial class VlcPlayerItemCtl : System.Windows.Controls.UserControl
    {
        public static SolidColorBrush PanelBgColor = new SolidColorBrush(Color.FromRgb(57, 57, 73));
        public static SolidColorBrush ItemBgColor = new SolidColorBrush(Color.FromRgb(43, 44, 59));
        public static SolidColorBrush SelectedBgColor = new SolidColorBrush(Color.FromRgb(56, 123, 255));
        public bool HadInitPlayer { get; set; }

        public IVlcPlayer VLCPlayer { get; set; }
        public PlayerStateTypeEnum PlayerStateType { get; private set; }
        public List<object> TriggerObjList { get; private set; }


        PlayerBlockStatusModel _blockStatusModel = new PlayerBlockStatusModel();

        /// <summary>
        /// Selection is kept only in the background brush: the getter compares by reference against
        /// the shared SelectedBgColor, and clearing sets PanelBgColor.
        /// </summary>
        public bool IsSelected
        {
            get { return Background == SelectedBgColor; }
            set { Background = value ? SelectedBgColor : PanelBgColor; }
        }

        public PlayerBlockStatusModel GetStatus()
        {
            _blockStatusModel.PlayState = PlayerStateType;
            // Resetting to None after reading means each state change is reported by one GetStatus
            // call; later calls return None until the player reports again.
            PlayerStateType = PlayerStateTypeEnum.None;
            if (TriggerObjList != null)
                _blockStatusModel.TriggerObjList = TriggerObjList;
            return _blockStatusModel;
        }

        public void Invoke(PlayerBlockCmdModel cmd)
        {
            // ReOpenPlayer hides the picture box and shows it again after 30 ms, then grows it by
            // one pixel and shrinks it back, 100 ms apart. Each resize raises Pb_SizeChanged, so a
            // 640x480 box sets the aspect ratio to 641:481 and then back to 640:480. Other command
            // types do nothing.
            if (cmd.CmdType == PlayerBlockCmdEnum.ReOpenPlayer)
            {
                Task.Run(async () =>
                {

                    this.Dispatcher.Invoke(() =>
                    {
                        Pb.Visible = false;
                    });
                    await Task.Delay(30);
                    this.Dispatcher.Invoke(() =>
                    {
                        Pb.Visible = true;
                    });
                    await Task.Delay(100);
                    this.Dispatcher.Invoke(() =>
                    {
                        Pb.Width = Pb.Width + 1;
                        Pb.Height = Pb.Height + 1;
                    });
                    await Task.Delay(100);
                    this.Dispatcher.Invoke(() =>
                    {
                        Pb.Width = Pb.Width - 1;
                        Pb.Height = Pb.Height - 1;
                    });
                });
            }
        }

        public VlcPlayerItemCtl(int id)
        {
            InitializeComponent();

            Pb.Margin = new Padding(0);
            Pb.Padding = new Padding(0);
            Pb.SizeMode = PictureBoxSizeMode.CenterImage;
            Pb.SizeChanged += Pb_SizeChanged;
            InitVLCPlayer(id);
        }

        private void InitVLCPlayer(int id)
        {
            VLCPlayer = new TELNERIO.VLCPlayerForm.VlcPlayers.SampleVlcPlayer();
            // The handle is read here on the UI thread, and only its value is passed to the
            // background task.
            var handle = Pb.Handle;
            Task.Run(() =>
            {
                VLCPlayer.InitVLCPlayer(handle, id,
                    VLCPlayer_PlayerStateChanged, VLCPlayer_CallBackTrigger);
                // Set only after InitVLCPlayer returns; the add-in's polling loops wait on this
                // flag.
                HadInitPlayer = true;
            });
        }

        /// <summary>
        /// 调整大小区域
        /// </summary>
        private void Pb_SizeChanged(object sender, EventArgs e)
        {
            // Skips a zero width, and skips resizes raised before VLCPlayer is assigned.
            if (VLCPlayer != null && Pb.Width > 0)
            {
                VLCPlayer.VideoSetAspectRatio($"{Pb.Width}:{Pb.Height}");
            }
        }

        public void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            this.PlayerStateType = stateType;
            LogHelper.WriteLog($"VLC播放状态订阅：{PlayerStateType}",LogType.Info);
            Console.WriteLine($"VLC播放状态订阅：{PlayerStateType}");
        }

        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // Holds only the latest pair: the list is created on the first call and cleared on
            // later ones, and GetStatus hands out this same list.
            if (TriggerObjList == null)
                TriggerObjList = new List<object>();
            else
                TriggerObjList.Clear();
            TriggerObjList.Add(arg1);
            TriggerObjList.Add(arg2);
        }

        /// <summary>
        /// 鼠标事件
        /// </summary>

        private void Pb_MouseClick(object sender, MouseEventArgs e)
        {
            // Value is always true, so only the Ticks timestamp changes between clicks.
            _blockStatusModel.IsSelected = new BoolWithStamp() { Value = true, TimeStamp = DateTime.Now.Ticks };
        }

        private void Pb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _blockStatusModel.IsDoubleClick = new BoolWithStamp() { Value = true, TimeStamp = DateTime.Now.Ticks };
        }
    }
}
