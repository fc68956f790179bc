using System;
using System.Threading;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 工作线程：DoWork runs again and again, with the sleep time (ms) between, from Start to Stop;
    /// Pause skips DoWork until the next Start.
    /// </summary>
    public abstract class AsyncBase
    {
        private Thread m_Thread;
        private volatile bool m_IsRun;
        private volatile bool m_IsPause;
        private int m_SleepTime = 10;

        /// <summary>
        /// 设置两次 DoWork 之间的间隔（毫秒）
        /// </summary>
        public void SetSleepTime(int pSleepTime)
        {
            m_SleepTime = pSleepTime;
        }

        public virtual void Start()
        {
            m_IsPause = false;
            if (m_Thread != null)
                return;
            m_IsRun = true;
            m_Thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
            m_Thread.Start();
        }

        public virtual void Stop()
        {
            m_IsRun = false;
            Thread thread = m_Thread;
            m_Thread = null;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        public void Pause()
        {
            m_IsPause = true;
        }

        public abstract void DoWork();

        private void Run()
        {
            while (m_IsRun)
            {
                if (!m_IsPause)
                {
                    try
                    {
                        DoWork();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(GetType().Name + ".DoWork 异常：" + ex, LogType.Error);
                    }
                }
                Thread.Sleep(m_SleepTime);
            }
        }
    }
}
