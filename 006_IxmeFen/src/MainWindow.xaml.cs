/*
 * Opens a camera session through RayNetSdk, watches its event codes on one background worker, and
 * once the open succeeds it asks for real-time play and then starts a video decoder that a second
 * worker feeds with frames. The constructor loads the config, builds the frame decryptor from its
 * key and IV, takes this window's native handle as the decoder's drawing target, and wires both
 * workers. Closing the window asks both workers to cancel. The order matters: button_Click fills
 * _handle before the event loop starts polling, and StartVideo initializes the decoder before it
 * launches the stream worker.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Helpers;
using IxmeFen.Configs;
using IxmeFen.Sdk;
using IxmeFen.ViewModels;
using Timer = System.Threading.Timer;
using Calnevio.Decoder;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.Enums;
using LumiSoft.Net.Media;

namespace IxmeFen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region private members

        /// <summary>
        /// Native handle of this window, taken in the constructor and passed to the decoder's Init
        /// as the surface it draws on.
        /// </summary>
        private IntPtr VideoHandle;

        /// <summary>
        /// SDK session handle, filled by reference in button_Click and read by both workers; it
        /// stays -1 until the SDK writes it.
        /// </summary>
        private int _handle = -1;

        private Config _config;

        private IVideoDecoder _videoDecoder;

        private AudioIn _audioIn;

        private VideoCodecType _videoCodecType;

        private ConnectType _connectType;

        /// <summary>
        /// Tracks a two-step start in the event loop: it is set when Start_Real_Play returns 1, so
        /// that the next "opened" event starts the decoder rather than asking for play again, and
        /// then it is cleared.
        /// </summary>
        private bool _isFromConnectInfoCb;

        private BackgroundWorker bwConnectInfo;

        private BackgroundWorker bwLiveStream;

        /// <summary>
        /// Built once from the configured key and IV, and used only when DecryptVideoStream is on.
        /// </summary>
        private FrameDeCryptor _frameDeCryptor;

        private bool _isConnected = false;

        private bool _isAllowListen = false;

        private bool _isAllowTalk = false;

        private int _frameWidth = 0;

        private int _frameHeight = 0;

        private int dealing = 0;
        #endregion
        public MainWindow()
        {
            InitializeComponent();
            _config = new Config();
            _config.Load();
            // The config must be loaded first, because the decryptor takes its key and IV from it.
            _frameDeCryptor = new FrameDeCryptor(_config.AesKey, _config.AesIv);
            // EnsureHandle creates the Win32 handle even before the window is shown, so
            // VideoHandle is valid from here on.
            VideoHandle = new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
            bwConnectInfo = new BackgroundWorker { WorkerSupportsCancellation = true };
            bwConnectInfo.DoWork += bwConnectInfo_DoWork;
            bwLiveStream = new BackgroundWorker { WorkerSupportsCancellation = true };
            bwLiveStream.DoWork += bwLiveStream_DoWork;
            // CancelAsync only sets CancellationPending, so each loop stops at its next check; the
            // event loop checks at least once every 100 ms sleep.
            Closed += (s, e) => { bwConnectInfo.CancelAsync(); bwLiveStream.CancelAsync(); };
        }

        /// <summary>
        /// 在界面线程上执行
        /// </summary>
        private void UIThread(Action action) => Dispatcher.BeginInvoke(action);

        #region events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// 开始视频
        /// </summary>
        private void StartVideo()
        {
            // 方式一
            this.UIThread(new Action(() =>
            {
                // This runs through Dispatcher.BeginInvoke on the UI thread; the stream worker
                // starts only after Init, and RunWorkerAsync throws if bwLiveStream is still busy.
                _videoDecoder = DecoderFactory.CreateVideoDecoder(VideoDecoderType.UsingGdi, VideoCodecType.Hik);
                _videoCodecType = VideoCodecType.Hik;
                // 初始化视频解码器
                _videoDecoder.Init(VideoHandle, VideoDrawerType.Direct2D, VideoDrawSizeMode.Fill);
                // 启动视频接收数据线程
                bwLiveStream.RunWorkerAsync();
            }));
        }


        private void button_Click(object sender, RoutedEventArgs e)
        {
            // This connect type is passed along with every frame to DecodeSdFrame.
            _connectType = ConnectType.Sentinel;
            var DeviceDomain = ("ddns.example");
            var DeviceSerial = ("DEVICE_SERIAL");
            var Account = ("admin");
            var Password = ("PASSWORD_PLACEHOLDER");
            var ChannelNo = 1;
            var Port = 1;
            // The SDK writes the session into _handle through ref; the port is passed as uint.
            RayNetSdk.COM_AVD_DEV_OpenCameraByDDNSV2(ref _handle, DeviceDomain, DeviceSerial, Account, Password, ChannelNo, (uint)Port);


            // 连接会话
            this.bwConnectInfo.RunWorkerAsync();

        }

        /// <summary>
        /// Polls the session event code about every 100 ms until cancelled. Codes 0, 3 and 26 show
        /// a message, code 5 drives the start of playback, and every other code, listed or not,
        /// leaves the switch with no action.
        /// </summary>
        private void bwConnectInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            // 需要确保_handle成员已赋值
            while (!this.bwConnectInfo.CancellationPending)
            {
                // 监听事件
                var notify = RayNetSdk.COM_AVD_DEV_EventNotify(this._handle);
                switch (notify)
                {
                    case 0: // 3800 The camera disconnected from the cloud server
                        {
                            // MessageBox.Show blocks this worker until it is dismissed, so polling
                            // pauses meanwhile.
                            MessageBox.Show("摄像头会话断开!");
                            break;
                        }
                    case 3: // 3803 The camera fails to open
                        {
                            MessageBox.Show("摄像头连接失败!");
                            break;
                        }
                    // Trace: the first code 5 calls Start_Real_Play, and if that returns 1 the
                    // flag is set; the next code 5 calls StartVideo and clears the flag. If play
                    // returns anything else, the next 5 asks for play again.
                    case 5: // 3805 The camera is opened successfully
                        {
                            // 接通会话成功,继续开启预览
                            if (this._isFromConnectInfoCb)
                            {
                                this.StartVideo();
                                this._isFromConnectInfoCb = false;
                            }
                            else
                            {
                                // 开启视频预览
                                var result = RayNetSdk.COM_AVD_DEV_Start_Real_Play(this._handle, (uint)_config.Stream);
                                if (result == 1)
                                {
                                    this._isFromConnectInfoCb = true;
                                }
                            }
                            break;
                        }
                    case 26: // 3826 The camera fails to open the real-time stream
                        {
                            MessageBox.Show("摄像头打开失败!");
                            break;
                        }
                    // These codes come in repeatedly while the call is being set up and are
                    // ignored.
                    case 9:
                    case 12:
                    case 23:
                    case 24:
                    case 25:
                    case 27:
                    case 28:
                    case 36:
                    case 37:
                        {
                            // 与摄像头呼叫焦灼时，每隔一段时间就会调用回调，此时立即返回，不做任何响应
                            break;
                        }
                    case 51: // 3851 The camera has not recorded playback records
                        {
                            break;
                        }
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Each pass takes one frame into a fresh 400 * 1024 = 409,600-byte unmanaged buffer and
        /// frees it at the end of the pass. Any exception ends the loop: it is logged, and the
        /// buffer of that pass is freed.
        /// </summary>
        private void bwLiveStream_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("begin");
            var pointer = IntPtr.Zero;
            try
            {
                while (!this.bwLiveStream.CancellationPending)
                {
                    pointer = Marshal.AllocHGlobal(400 * 1024);
                    // The SDK writes one frame into the buffer and returns its length; zero or a
                    // negative value skips decoding, and the buffer is still freed below.
                    var pFrameLength = RayNetSdk.COM_AVD_DEV_GetVideoData(this._handle, pointer);
                    if (pFrameLength > 0)
                    {
                        if (this._config.DecryptVideoStream)
                        {
                            var frame = new byte[pFrameLength];
                            Marshal.Copy(pointer, frame, 0, frame.Length);
                            // The first 9 bytes stay as they are and only the rest is decrypted: a
                            // 1009-byte frame decrypts 1000 bytes. A length under 9 makes this
                            // array size negative, which throws and ends the loop.
                            var frameWithOutHeader = new byte[pFrameLength - 9];
                            Array.Copy(frame, 9, frameWithOutHeader, 0, frameWithOutHeader.Length);
                            var decryptedFrame = _frameDeCryptor.Decrypt(frameWithOutHeader);
                            if (decryptedFrame != null)
                            {
                                // Decrypted bytes overwrite the frame from offset 9 while the
                                // frame keeps its length, so the decoder still gets pFrameLength
                                // bytes; if the plaintext is shorter, the tail keeps the old
                                // bytes.
                                Array.Copy(decryptedFrame, 0, frame, 9, decryptedFrame.Length);
                                // The 409,600-byte buffer is swapped for one sized exactly to the
                                // frame; pointer is reassigned so that the free at the end of the
                                // pass releases the new buffer.
                                Marshal.FreeHGlobal(pointer);
                                pointer = Marshal.AllocHGlobal(frame.Length);
                                Marshal.Copy(frame, 0, pointer, frame.Length);
                            }
                        }
                        // When Decrypt returns null, the buffer is decoded as it was received.
                        _videoDecoder?.DecodeSdFrame(pointer, pFrameLength, _connectType);



                    }
                    Marshal.FreeHGlobal(pointer);
                    // Reset so that the catch block, if reached before the next allocation, frees
                    // IntPtr.Zero, which FreeHGlobal ignores.
                    pointer = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                Marshal.FreeHGlobal(pointer);
                LogHelper.WriteLog("视频流读取失败：" + ex, LogType.Error);
            }
            finally
            {
                System.Diagnostics.Trace.WriteLine("end");
            }
        }
    }
}
