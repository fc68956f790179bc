using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 本机信息（埋点上报用）：Windows sources (registry, kernel32, gdi32, performance counters);
    /// a fact that can't be read gives "" or 0.
    /// </summary>
    public class ComputerSignHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private class MEMORYSTATUSEX
        {
            public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        [DllImport("user32")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        private static PerformanceCounter m_CpuCounter;
        private static TimeSpan m_LastProcessTime;
        private static DateTime m_LastProcessCheck = DateTime.MinValue;

        private static T Try<T>(Func<T> pGet, T pDefault)
        {
            try
            {
                return pGet();
            }
            catch (Exception)
            {
                return pDefault;
            }
        }

        private static string ReadRegistry(string pKey, string pName)
        {
            return Try(() => Registry.LocalMachine.OpenSubKey(pKey)?.GetValue(pName)?.ToString().Trim() ?? "", "");
        }

        private static MEMORYSTATUSEX GetMemoryStatus()
        {
            MEMORYSTATUSEX status = new MEMORYSTATUSEX();
            GlobalMemoryStatusEx(status);
            return status;
        }

        /// <summary>
        /// 网卡物理地址（第一块在用的非回环网卡）
        /// </summary>
        public static string MacId()
        {
            return Try(() => NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(m => m.Length > 0) ?? "", "");
        }

        /// <summary>
        /// 本机 IPv4 地址
        /// </summary>
        public static string GetLocalIp()
        {
            return Try(() => NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "", "");
        }

        /// <summary>
        /// 屏幕尺寸（英寸，对角线）
        /// </summary>
        public static string GetScreenSize()
        {
            return Try(() =>
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                // HORZSIZE = 4, VERTSIZE = 6: millimetres
                double width = GetDeviceCaps(hdc, 4), height = GetDeviceCaps(hdc, 6);
                ReleaseDC(IntPtr.Zero, hdc);
                return Math.Round(Math.Sqrt(width * width + height * height) / 25.4, 1).ToString();
            }, "");
        }

        public static string GetOSName()
        {
            string name = ReadRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            return name.Length > 0 ? name : Environment.OSVersion.Platform.ToString();
        }

        public static string GetOSVersion()
        {
            return Environment.OSVersion.Version.ToString();
        }

        public static string CPUName()
        {
            return ReadRegistry(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString");
        }

        /// <summary>
        /// 显卡名称（显示适配器类的第一个设备）
        /// </summary>
        public static string GraphicsBoardsName()
        {
            return ReadRegistry(@"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}\0000", "DriverDesc");
        }

        /// <summary>
        /// 总物理内存（GB）
        /// </summary>
        public static float GetTotalPhysicalMemory()
        {
            return Try(() => (float)Math.Round(GetMemoryStatus().ullTotalPhys / 1024.0 / 1024 / 1024, 2), 0f);
        }

        /// <summary>
        /// 总物理内存（MB）
        /// </summary>
        public static long GetPhysicalMemory()
        {
            return Try(() => (long)(GetMemoryStatus().ullTotalPhys / 1024 / 1024), 0L);
        }

        /// <summary>
        /// 可用物理内存（MB）
        /// </summary>
        public static long GetMemoryAvailable()
        {
            return Try(() => (long)(GetMemoryStatus().ullAvailPhys / 1024 / 1024), 0L);
        }

        /// <summary>
        /// 本程序占用内存（MB）
        /// </summary>
        public static long GetCurrentAppMemory()
        {
            return Try(() => Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024, 0L);
        }

        /// <summary>
        /// 整机 CPU 占用率（%），自上次读取以来
        /// </summary>
        public static float GetCpuLoad()
        {
            return Try(() =>
            {
                if (m_CpuCounter == null)
                    m_CpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                return m_CpuCounter.NextValue();
            }, 0f);
        }

        /// <summary>
        /// 本程序 CPU 占用率（%），自上次读取以来
        /// </summary>
        public static double GetUsingProcess()
        {
            return Try(() =>
            {
                TimeSpan used = Process.GetCurrentProcess().TotalProcessorTime;
                DateTime now = DateTime.Now;
                double load = m_LastProcessCheck == DateTime.MinValue ? 0
                    : (used - m_LastProcessTime).TotalMilliseconds / (now - m_LastProcessCheck).TotalMilliseconds / Environment.ProcessorCount * 100;
                m_LastProcessTime = used;
                m_LastProcessCheck = now;
                return load;
            }, 0d);
        }
    }
}
