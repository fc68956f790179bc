using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace IxmeFen.Views.Airhack
{
    /// <summary>
    /// AirControl / AirControlPlayer 的前景窗口：透明、无边框，盖在宿主上（在播放器的窗口句柄之上），
    /// 显示 Front。随宿主加载/卸载显示/隐藏，随其大小与所在窗口的位置移动；透明处点击穿透到下面。
    /// </summary>
    public class Alpha : Window
    {
        private readonly FrameworkElement m_Host;
        private Window m_Owner;
        private bool m_IsClosed;

        public Alpha(FrameworkElement airControl)
        {
            m_Host = airControl;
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
            Window owner = Window.GetWindow(m_Host);
            if (owner == null)
                return;
            if (m_Owner != owner)
            {
                if (m_Owner != null)
                {
                    m_Owner.LocationChanged -= Wndhost_SizeChanged;
                    m_Owner.Closing -= Owner_Closing;
                }
                m_Owner = owner;
                Owner = owner;
                owner.LocationChanged += Wndhost_SizeChanged;
                owner.Closing += Owner_Closing;
            }
            Show();
            Wndhost_SizeChanged(null, null);
        }

        private void AirControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// 所在窗口关闭时不带走前景窗口（WPF 随 Owner 关闭所拥有的窗口）：退出全屏后宿主回到主窗口，
        /// 其 Loaded 再换 Owner 并显示；主窗口关闭时由其 Closed 关闭
        /// </summary>
        private void Owner_Closing(object sender, CancelEventArgs e)
        {
            Owner = null;
        }

        /// <summary>
        /// 与宿主在屏幕上的位置和大小对齐
        /// </summary>
        public void Wndhost_SizeChanged(object sender, EventArgs e)
        {
            PresentationSource source = PresentationSource.FromVisual(m_Host);
            if (source == null || source.CompositionTarget == null)
                return;
            Point topLeft = source.CompositionTarget.TransformFromDevice.Transform(m_Host.PointToScreen(new Point(0, 0)));
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = m_Host.ActualWidth;
            Height = m_Host.ActualHeight;
        }
    }
}
