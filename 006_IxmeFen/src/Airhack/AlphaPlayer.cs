using System;
using System.Windows;
using System.Windows.Media;

namespace Airhack
{
    /// <summary>
    /// AirControlPlayer 的前景窗口：透明、无边框，盖在 AirControlPlayer 上（在插件进程播放器的窗口句柄之上），
    /// 显示 Front。随 AirControlPlayer 加载/卸载显示/隐藏，随其大小与所在窗口的位置移动；透明处点击穿透到下面。
    /// </summary>
    public class AlphaPlayer : Window
    {
        /// <summary>
        /// 背景：宿主 AirControlPlayer（其 Content 为 contentGrid，Back 是其中第一个子元素）
        /// </summary>
        public readonly AirControlPlayer bckgnd;
        private Window m_Owner;
        private bool m_IsClosed;

        public AlphaPlayer(AirControlPlayer airControl)
        {
            bckgnd = airControl;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            ResizeMode = ResizeMode.NoResize;
            airControl.Loaded += AirControl_Loaded;
            airControl.Unloaded += AirControl_Unloaded;
            // 从未显示过（没有 Owner）的窗口也算在 Application.Windows 里，会让程序在主窗口关闭后不退出
            Closed += (s, e) => m_IsClosed = true;
            Window main = Application.Current.MainWindow;
            if (main != null)
                main.Closed += (s, e) => { if (!m_IsClosed) Close(); };
        }

        private void AirControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 全屏时宿主换到全屏窗口里，跟着换 Owner
            Window owner = Window.GetWindow(bckgnd);
            if (owner == null)
                return;
            if (m_Owner != owner)
            {
                if (m_Owner != null)
                    m_Owner.LocationChanged -= Wndhost_SizeChanged;
                m_Owner = owner;
                Owner = owner;
                owner.LocationChanged += Wndhost_SizeChanged;
            }
            Show();
            Wndhost_SizeChanged(null, null);
        }

        private void AirControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// 与 AirControlPlayer 在屏幕上的位置和大小对齐
        /// </summary>
        public void Wndhost_SizeChanged(object sender, EventArgs e)
        {
            PresentationSource source = PresentationSource.FromVisual(bckgnd);
            if (source == null || source.CompositionTarget == null)
                return;
            Point topLeft = source.CompositionTarget.TransformFromDevice.Transform(bckgnd.PointToScreen(new Point(0, 0)));
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = bckgnd.ActualWidth;
            Height = bckgnd.ActualHeight;
        }
    }
}
