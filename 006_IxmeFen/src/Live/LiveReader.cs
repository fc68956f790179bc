/*
 * Background worker that pulls encoded video frames from the device SDK and hands them to a
 * decoder that draws into the player's view, optionally also writing them to an MP4 file. It
 * shares LiveData with LivePlayer. Start creates the decoder from the current codec and view
 * handle before the base loop begins. DoWork acts only while playState is Play and onReadPlay is
 * set. Stop ends the loop, disposes the decoder and closes any recording. SnapShot and StartRecord
 * show modal save dialogs on the calling thread.
 */
using Calnevio.Decoder;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.VideoWriter;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DrareTra.Helpers;
using IxmeFen.Sdk;

namespace IxmeFen.Live
{
    /// <summary>
    /// 视频读取线程
    /// </summary>
    class LiveReader : AsyncBase
    {
        /// <summary>
        /// 视频数据
        /// </summary>
        private LiveData m_Data;

        /// <summary>
        /// 视频解码器
        /// </summary>
        private IVideoDecoder m_VideoDecoder;

        /// <summary>
        /// 初始化线程对象
        /// </summary>
        public LiveReader(LiveData pVideoPlayerData, int pSleepTime)
        {
            this.m_Data = pVideoPlayerData;

            this.SetSleepTime(pSleepTime);
        }

        /// <summary>
        /// 线程启动
        /// </summary>
        public override void Start()
        {
            // The decoder must exist before the loop calls DoWork. It uses the codec in LiveData
            // at this moment, so a codec change takes effect only after Stop and a new Start.
            CreateVideoDecoder();

            base.Start();
        }

        /// <summary>
        /// 创建视频解码器对象
        /// </summary>
        private void CreateVideoDecoder()
        {
            // The decoder is kept across Start calls until Stop disposes it and clears the field.
            if (m_VideoDecoder != null)
            {
                return;
            }

            m_VideoDecoder = DecoderFactory.CreateVideoDecoder(this.m_Data.videoDecoderType, this.m_Data.videoCodecType);

            this.m_VideoDecoder.Init(this.m_Data.viewHD, this.m_Data.videoDrawerType, this.m_Data.videoDrawSizeMode);
        }

        /// <summary>
        /// 截图
        /// </summary>
        public void SnapShot()
        {
            if (m_VideoDecoder == null)
            {
                return;
            }

            // Cancelling the dialog skips the snapshot, and the dialog is disposed either way.
            SaveFileDialog sfileDialog = new SaveFileDialog();
            sfileDialog.Filter = "JPG 文件 (*.jpg)|*.jpg";
            System.Diagnostics.Trace.WriteLine($"***************1");
            if (sfileDialog.ShowDialog() == DialogResult.OK)
            {
                System.Diagnostics.Trace.WriteLine($"***************2");
                this.m_VideoDecoder.SnapShot(sfileDialog.FileName);
            }
            System.Diagnostics.Trace.WriteLine($"***************3");

            sfileDialog.Dispose();
        }

        /// <summary>
        /// 开始录制
        /// </summary>
        public void StartRecord()
        {
            // Calling again while a recording is open does nothing.
            if (this.m_Data.mp4Writer != null)
            {
                return;
            }

            SaveFileDialog sfileDialog = new SaveFileDialog();
            sfileDialog.Filter = "MP4 文件 (*.mp4)|*.mp4";
            if (sfileDialog.ShowDialog() == DialogResult.OK)
            {
                this.m_Data.mp4Writer = new FFmpegWriter();
                // The writer is created with the fixed arguments 1920, 1080 and 15 plus the
                // current codec. Cancelling the dialog leaves no writer.
                this.m_Data.mp4Writer.Create(sfileDialog.FileName, 1920, 1080, this.m_Data.videoCodecType, 15);
            }

            sfileDialog.Dispose();
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        public void StopRecord()
        {
            // Without an open writer this only clears the field. Stop also calls it.
            if (this.m_Data.mp4Writer != null)
            {
                this.m_Data.mp4Writer.Close();
            }

            this.m_Data.mp4Writer = null;
        }

        /// <summary>
        /// 重写基类工作函数
        /// </summary>
        public override void DoWork()
        {
            // Skips the pass while not playing, and writes a DEBUG log line on every skipped pass.
            if (this.m_Data.playState != LivePlayState.Play || !this.m_Data.onReadPlay)
            {
                LogHelper.WriteLog("LiveReader.DoWork()直播状态：" + this.m_Data.playState + " 是否播放：" + this.m_Data.onReadPlay, LogType.DEBUG);
                return;
            }

            IntPtr zDataPtr = IntPtr.Zero;
            try
            {
                // A 400 KB buffer is allocated and freed on every pass, also when writing or
                // decoding throws. A length of 0 or less means no frame and skips both.
                zDataPtr = Marshal.AllocHGlobal(400 * 1024);

                // The SDK copies one frame into the buffer and returns its length.
                int zDataLen = RayNetSdk.COM_AVD_DEV_GetVideoData(m_Data.deviceHD, zDataPtr);

                if (zDataLen > 0)
                {
                    // The raw frame goes to the recorder before decoding, stamped with the local
                    // time.
                    if (this.m_Data.mp4Writer != null)
                    {
                        this.m_Data.mp4Writer.WriteVideo(DateTime.Now, zDataPtr, zDataLen);
                    }

                    // The decoder can be null after Stop, and the null check skips decoding in
                    // that case.
                    this.m_VideoDecoder?.DecodeSdFrame(zDataPtr, zDataLen, m_Data.connectType);
                }

                Marshal.FreeHGlobal(zDataPtr);
            }
            catch (Exception e)
            {
                Marshal.FreeHGlobal(zDataPtr);
                LogHelper.WriteLog(e.ToString(), LogType.ERROR);
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // The base loop is stopped before the decoder is disposed and any recording is closed.
            base.Stop();

            if (this.m_VideoDecoder != null)
            {
                this.m_VideoDecoder.Dispose();
                this.m_VideoDecoder = null;
            }

            StopRecord();
        }
    }
}
