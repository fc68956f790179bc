/*
 * One video cell of the grid. The control's padding forms a border whose back color marks
 * selection, an inner panel holds a picture box, and that picture box's window handle is handed to
 * a SampleVlcPlayerV1 as the video surface. The first PlayUrl plays on the player made in the
 * constructor; each later PlayUrl tears down the picture box and player and builds new ones on the
 * UI thread before playing. State reports from the player pass through
 * VLCPlayer_PlayerStateChanged, which replays the URL on errors and drops repeats before raising
 * PlayerStateChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm.VlcPlayers;

namespace TELNERIO.VLCPlayerForm
{
    public class VlcPlayerFormCtl : UserControl, IBlockGridItem, IVlcPlayerCtl
    {
        /// <summary>
        /// How many times in a row VLCPlayer_PlayerStateChanged replays a known URL after an Error
        /// before the Error is raised.
        /// </summary>
        public const int MAX_RETRY_COUNT = 3;
        public Panel ContentPanel { get; private set; }

        public PictureBox Pb { get; private set; }

        /// <summary>
        /// 视屏播放对象
        /// </summary>
        public IVlcPlayer VlcPlayer { get; private set; }
        //上一次正在播放的Url
        private string _playingUrl;
        //播放对象LastPb
        private PictureBox _lastPb;

        public int Id { get; set; }

        /// <summary>
        /// 圆角大小
        /// </summary>
        public int? CornerRadius { get; set; }

        /// <summary>
        /// The whole padding is the border: setting 2 pads all four sides by 2 pixels, and that
        /// ring around ContentPanel shows this control's BackColor.
        /// </summary>
        public int BorderThickness
        {
            get
            {
                return Padding.Left;
            }
            set
            {
                Padding = new Padding(value);
            }
        }

        /// <summary>
        /// 播放器状态
        /// </summary>
        public PlayerStateTypeEnum PlayerStateType { get; private set; }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                // Selection is not stored separately but read back from BackColor, so setting
                // BackColor elsewhere or changing the static colors changes what this returns.
                return BackColor == SelectedBgColor;
            }
            set
            {
                BackColor = value ? SelectedBgColor : PanelBgColor;

            }
        }

        /// <summary>
        /// 是否显示图片
        /// </summary>
        public bool IsPictureShow { get { return Pb.Visible; } set { Pb.Visible = value; } }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public int PictureWidth
        {
            get
            {
                // This is the width of the whole cell, border padding included, not the width of
                // the picture box.
                return Width;
            }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public int PictureHeight
        {
            get
            {
                return Height;
            }
        }

        /// <summary>
        /// These colors are static and mutable and shared by every cell; a change shows on a cell
        /// only the next time its IsSelected is set.
        /// </summary>
        public static Color PanelBgColor = Color.Yellow;

        public static Color ItemBgColor = Color.FromArgb(43, 44, 59);

        public static Color SelectedBgColor = Color.FromArgb(56, 123, 255);

        /// <summary>
        /// 有播放状态改变时触发
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        public event Action<object, object> CallBackTrigger;

        private PictureBox CreatePb()
        {
            // The picture box and ContentPanel are both disabled, so mouse input over them reaches
            // this control, whose Click and mouse events the grid controls subscribe to.
            var pb = new PictureBox
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Enabled = false,
                Image = _default,
                SizeMode = PictureBoxSizeMode.CenterImage,
            };

            pb.SizeChanged += Pb_SizeChanged;
            pb.VisibleChanged += Pb_VisibleChanged;
            return pb;
        }

        private void Pb_VisibleChanged(object sender, EventArgs e)
        {
            var pb = sender as PictureBox;
            if (pb.Visible) pb.Show();
            else pb.Hide();
            Console.WriteLine(pb.Name + " 宫格窗口发生变化：" + pb.Visible);
            DrareTra.Helpers.LogHelper.WriteLog(pb.Name + " 宫格窗口发生变化：" + pb.Visible);
        }
        #region 播放控件相关
        /// <summary>
        /// 创建播放控件
        /// </summary>
        private void CreateVlcPlayer()
        {
            if (Pb != null)
            {
                // The old player renders into the old picture box's handle, so it is stopped and
                // disposed before that box is removed and destroyed.
                _lastPb = Pb;
                VlcPlayer.Stop();
                VlcPlayer.Dispose();
                Pb.SizeChanged -= Pb_SizeChanged;
                ContentPanel.Controls.Remove(Pb);
                Pb.Dispose();
            }
            Pb = CreatePb();
            // The old box has already been removed, so when the panel holds only the picture box
            // the count is 0 and the name is PictureBox0.
            Pb.Name = "PictureBox" + ContentPanel.Controls.Count;
            ContentPanel.Controls.Add(Pb);
        }
        #endregion

        public VlcPlayerFormCtl()
        {
            ContentPanel = new Panel
            {
                BackColor = ItemBgColor,
                Dock = DockStyle.Fill,
                Margin = new Padding(BorderThickness),
                Enabled = false,
            };
            Controls.Add(ContentPanel);

            IsSelected = false;
            BorderThickness = 2;
            Margin = new Padding(0);

            // Pb is still null here, so this call only creates the picture box; InitVLCPlayer has
            // to come after it because it needs Pb.Handle.
            CreateVlcPlayer();

            InitVLCPlayer();
        }

        private int _retryCount = 0;

        private void Pb_SizeChanged(object sender, EventArgs e)
        {
            if (VlcPlayer != null && Pb.Width > 0)
            {
                VlcPlayer.VideoSetAspectRatio($"{Pb.Width}:{Pb.Height}");
            }
        }

        public bool PlayUrl(string url)
        {
            _playingUrl = url;
            // Buffering is raised before any rebuild; this also makes a following Error differ
            // from the stored state, so it passes the duplicate check.
            VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum.buffering);
            // _lastPb is null only until the first play, so the first call plays on the
            // constructor's player and every later call rebuilds. Invoke runs the rebuild on the
            // UI thread and waits for it, and it needs this control's handle to exist.
            if (_lastPb != null)
            {
                _lastPb = Pb;
                this.Invoke(new Action(() => {
                    CreateVlcPlayer();
                    InitVLCPlayer();
                }));
            }
            else _lastPb = Pb;
            var result = VlcPlayer.PlayUrl(url);
            var log = $"Block{Id} Playurl:{url} -{result} {DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz")}";
            System.Diagnostics.Debug.WriteLine(log);
            DrareTra.Helpers.LogHelper.WriteLog(log, DrareTra.Helpers.LogType.LoopLog);
            return result;
        }

        public void Stop()
        {
            // ready goes through the same duplicate filter as player reports, so a second Stop
            // raises nothing.
            VlcPlayer.Stop();
            VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum.ready);
        }

        /// <summary>
        /// 仅作为重新播放
        /// </summary>
        public void ResumeCtl()
        {
        }

        public void ResetStatus()
        {
            Pb.Image = _default;
        }

        /// <summary>
        /// 触发播放器状态改变
        /// </summary>
        public void InvokePlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            // Unlike player reports, this raises the state even when it equals the current one,
            // and no retry is made for Error.
            PlayerStateType = stateType;
            if (PlayerStateChanged != null)
            {
                PlayerStateChanged(stateType);
            }
        }

        public void InvokeCallBackTrigger(object arg1, object arg2)
        {
            if (CallBackTrigger != null)
            {
                CallBackTrigger(arg1, arg2);
            }
        }

        /// <summary>
        /// 初始化播放器
        /// </summary>
        private void InitVLCPlayer()
        {
            var startTime = DateTime.Now;
            VlcPlayer = new SampleVlcPlayerV1();
            // The id is the registry count plus one at this moment, so with 3 entries it is 4. The
            // log lines read the count again after the call instead of reusing that id.
            VlcPlayer.InitVLCPlayer(
                Pb.Handle,
                TELNERIO.VLC.VLCPlayerV1._vlcPlayerDict.Count + 1,
                VLCPlayer_PlayerStateChanged,
                VLCPlayer_CallBackTrigger);
            var seconds = DateTime.Now.Subtract(startTime).TotalSeconds;
            System.Console.WriteLine($"初始化播放器对象V1耗时：{seconds}秒 id：{TELNERIO.VLC.VLCPlayerV1._vlcPlayerDict.Count + 1}");
            DrareTra.Helpers.LogHelper.WriteLog($"初始化播放器对象V1耗时：{seconds}秒 id：{TELNERIO.VLC.VLCPlayerV1._vlcPlayerDict.Count + 1}");
        }

        /// <summary>
        /// 播放正常或暂停时触发
        /// </summary>
        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum stateType)
        {
            if (stateType == PlayerStateTypeEnum.open_mediaJsonCover) //如果是图片
            {
                // This state clears the retry counter, so a later Error gets a fresh set of
                // MAX_RETRY_COUNT replays; all other states leave the counter as it is.
                _retryCount = 0;
            }
            if (stateType == PlayerStateTypeEnum.Error)
            {
                // On Error with a known URL, playback restarts from PlayUrl, which makes a new
                // picture box and player, and the state is not raised, up to MAX_RETRY_COUNT times.
                if (_retryCount < MAX_RETRY_COUNT && !string.IsNullOrWhiteSpace(_playingUrl))
                {
                    // Three Errors in a row raise the count to 1, 2 and 3, and each one replays
                    // the URL; the fourth finds 3 not below 3, resets the count to 0 and falls
                    // through to be raised.
                    _retryCount++;
                    Console.WriteLine($"Block{Id}PlayError--播放失败重试");
                    PlayUrl(_playingUrl);
                    return;
                }
                // The retries are spent: the Error is raised, and a later failure starts a new round.
                _retryCount = 0;
            }
            // _retryCount is zero after an Error gets here, so this never holds back an Error.
            if (_retryCount > 0 && stateType == PlayerStateTypeEnum.Error)
            {
                return;
            }

            // Drops a report equal to the stored state, so listeners see each change only once.
            if (stateType == PlayerStateType)
            {
                return;
            }
            PlayerStateType = stateType;
            if (PlayerStateChanged != null)
            {
                PlayerStateChanged(stateType);
            }
        }

        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
        }



        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Builds a closed path of straight edges joined by quarter arcs of diameter 2 × radius,
        /// going clockwise from the top edge, and clips the picture box to it only when radius is
        /// above 0; a zero radius leaves Pb.Region as it was.
        /// </summary>
        private void DrawRoundRect(float X, float Y, float width, float height, float radius)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
            gp.CloseFigure();
            if (radius > 0)
            {
                Region rg = new Region(gp);
                Pb.Region = rg;
            }
            gp.Dispose();
        }

        /// <summary>
        /// GIF动态图转换为显示图
        /// </summary>
        /// <param name="GifFilePath"></param>
        /// <returns></returns>
        private static Image ConvertGifFileToImage(string GifFilePath)
        {
            try
            {
                // The file is copied into memory and the image is built from a MemoryStream, so
                // the file is not held open while the image lives; GDI+ needs the source stream
                // kept for the image's lifetime, which is why ms is left undisposed.
                using (System.IO.FileStream fs = new System.IO.FileStream(GifFilePath, System.IO.FileMode.Open))
                {
                    byte[] infoBin = new byte[fs.Length];
                    fs.Read(infoBin, 0, infoBin.Length);
                    fs.Seek(0, System.IO.SeekOrigin.Begin);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(infoBin);
                    Image img = Image.FromStream(ms);
                    fs.Dispose();
                    fs.Close();
                    return img;
                }
            }
            catch (Exception x)
            {
                // Any failure, such as a missing file, is written to the console and null is
                // returned.
                Console.WriteLine(x);
            }
            return null;
        }
        private static Image _default;
        private static Image _loading;

        private static System.IO.Stream FindStream(string str)
        {
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string[] name = myAssembly.GetManifestResourceNames();

            foreach (string s in name)
            {
                // Resource names carry the assembly namespace and folder prefix, so only an exact
                // "TELNERIO.VLCPlayerForm.Assets." plus file name matches.
                if (s == "TELNERIO.VLCPlayerForm.Assets." + str) return myAssembly.GetManifestResourceStream(s);
            }
            // Returns null when no resource has that exact name.
            return null;
        }
        private void InitImageResources()
        {
            // Loads the image once into the static _default shared by all cells; if the resource
            // is missing, _default stays null.
            if (_default == null)
            {
                var stream = FindStream("iCON_Loading_normal_small.png");
                if (stream != null)
                {
                    _default = Image.FromStream(stream);
                    if (_default != null)
                    {
                        stream.Dispose();
                    }
                }
            }
        }
    }
}
