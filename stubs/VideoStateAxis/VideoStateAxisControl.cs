// Stand-in for the VideoStateAxis timeline control (assembly VideoStateAxis), which isn't served here.
// It draws one day of 1440 minutes: the minutes marked '1' in the AxisHistoryTimeList of each
// VideoStateItem of HistorySource, hour ticks, and a cursor at AxisTime. Pressing the left button on it
// raises DragTimeLinePress, releasing it raises DragTimeLine, both with the time under the pointer on
// AxisTime's day (VideoStateAxisRoutedEventArgs.TimeLine).
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace VideoStateAxis
{
    /// <summary>
    /// 时间轴的一行：一天1440分钟，'1' 为有录像的分钟
    /// </summary>
    public class VideoStateItem
    {
        public char[] AxisHistoryTimeList { get; set; }
    }

    /// <summary>
    /// 时间轴按下/松开：TimeLine 为指针下的时间
    /// </summary>
    public class VideoStateAxisRoutedEventArgs : RoutedEventArgs
    {
        public VideoStateAxisRoutedEventArgs(RoutedEvent routedEvent, object source, DateTime timeLine) : base(routedEvent, source)
        {
            TimeLine = timeLine;
        }

        public DateTime TimeLine { get; }
    }

    /// <summary>
    /// 全天时间轴
    /// </summary>
    public class VideoStateAxisControl : FrameworkElement
    {
        private const int MinutesOfDay = 1440;
        private const int SecondsOfDay = 86400;

        public static readonly DependencyProperty HistorySourceProperty = DependencyProperty.Register(nameof(HistorySource), typeof(IEnumerable),
            typeof(VideoStateAxisControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AxisTimeProperty = DependencyProperty.Register(nameof(AxisTime), typeof(DateTime),
            typeof(VideoStateAxisControl), new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly RoutedEvent DragTimeLinePressEvent = EventManager.RegisterRoutedEvent(nameof(DragTimeLinePress),
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VideoStateAxisControl));

        public static readonly RoutedEvent DragTimeLineEvent = EventManager.RegisterRoutedEvent(nameof(DragTimeLine),
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VideoStateAxisControl));

        private static readonly Brush BackBrush = new SolidColorBrush(Color.FromRgb(0x2B, 0x2F, 0x3A));
        private static readonly Brush RecordBrush = new SolidColorBrush(Color.FromRgb(0x41, 0x7F, 0xF9));
        private static readonly Pen TickPen = new Pen(Brushes.Gray, 1);
        private static readonly Pen CursorPen = new Pen(Brushes.OrangeRed, 2);

        /// <summary>
        /// 录像分钟：VideoStateItem 的集合
        /// </summary>
        public IEnumerable HistorySource
        {
            get { return (IEnumerable)GetValue(HistorySourceProperty); }
            set { SetValue(HistorySourceProperty, value); }
        }

        /// <summary>
        /// 当前时间：轴的日期与游标
        /// </summary>
        public DateTime AxisTime
        {
            get { return (DateTime)GetValue(AxisTimeProperty); }
            set { SetValue(AxisTimeProperty, value); }
        }

        public event RoutedEventHandler DragTimeLinePress
        {
            add { AddHandler(DragTimeLinePressEvent, value); }
            remove { RemoveHandler(DragTimeLinePressEvent, value); }
        }

        public event RoutedEventHandler DragTimeLine
        {
            add { AddHandler(DragTimeLineEvent, value); }
            remove { RemoveHandler(DragTimeLineEvent, value); }
        }

        /// <summary>
        /// 拖动中游标所在时间，未拖动为 null
        /// </summary>
        private DateTime? m_DragTime;

        private DateTime TimeAt(double x)
        {
            double second = ActualWidth > 0 ? Math.Max(0, Math.Min(x / ActualWidth, 1)) * SecondsOfDay : 0;
            return AxisTime.Date.AddSeconds(Math.Min((int)second, SecondsOfDay - 1));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            m_DragTime = TimeAt(e.GetPosition(this).X);
            CaptureMouse();
            InvalidateVisual();
            e.Handled = true;
            RaiseEvent(new VideoStateAxisRoutedEventArgs(DragTimeLinePressEvent, this, m_DragTime.Value));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_DragTime == null)
                return;
            m_DragTime = TimeAt(e.GetPosition(this).X);
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (m_DragTime == null)
                return;
            EndDrag(TimeAt(e.GetPosition(this).X));
            e.Handled = true;
        }

        /// <summary>
        /// 失去鼠标捕获（如切换窗口）也结束拖动，在最后的位置松开
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            if (m_DragTime != null)
                EndDrag(m_DragTime.Value);
        }

        private void EndDrag(DateTime time)
        {
            m_DragTime = null;
            ReleaseMouseCapture();
            InvalidateVisual();
            RaiseEvent(new VideoStateAxisRoutedEventArgs(DragTimeLineEvent, this, time));
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            dc.DrawRectangle(BackBrush, null, new Rect(0, 0, w, h));
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            // 有录像的分钟：连续的分钟画成一段
            if (HistorySource != null)
            {
                foreach (object item in HistorySource)
                {
                    char[] minutes = (item as VideoStateItem)?.AxisHistoryTimeList;
                    if (minutes == null)
                        continue;
                    int count = Math.Min(minutes.Length, MinutesOfDay);
                    for (int i = 0; i < count; i++)
                    {
                        if (minutes[i] != '1')
                            continue;
                        int end = i;
                        while (end + 1 < count && minutes[end + 1] == '1')
                            end++;
                        dc.DrawRectangle(RecordBrush, null, new Rect(i * w / MinutesOfDay, h / 3, (end - i + 1) * w / MinutesOfDay, h / 3));
                        i = end;
                    }
                }
            }

            // 整点刻度，每两小时一个标签
            for (int hour = 0; hour <= 24; hour++)
            {
                double x = hour * w / 24;
                dc.DrawLine(TickPen, new Point(x, 0), new Point(x, hour % 2 == 0 ? h / 4 : h / 6));
                if (hour % 2 == 0 && hour < 24)
                    dc.DrawText(Text(hour.ToString("00") + ":00", Brushes.Gray, pixelsPerDip), new Point(x + 2, h * 2 / 3));
            }

            // 游标：拖动中跟随指针，否则在 AxisTime
            DateTime cursor = m_DragTime ?? AxisTime;
            double cx = cursor.TimeOfDay.TotalSeconds * w / SecondsOfDay;
            dc.DrawLine(CursorPen, new Point(cx, 0), new Point(cx, h));
            dc.DrawText(Text(cursor.ToString("HH:mm:ss"), Brushes.White, pixelsPerDip), new Point(Math.Min(cx + 3, Math.Max(0, w - 50)), 0));
        }

        private static FormattedText Text(string text, Brush brush, double pixelsPerDip)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, brush, pixelsPerDip);
        }
    }
}
