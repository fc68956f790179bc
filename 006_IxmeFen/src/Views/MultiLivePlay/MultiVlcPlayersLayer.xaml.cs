/*
 * Lays a grid of clickable blocks over the video grid and turns mouse input on them into
 * MultiBlocksGridTool requests: select a block, swap two blocks by dragging from one onto another,
 * and double-click a block. The grid is built once as GridSize by GridSize equal star cells, and
 * the tool creates each VlcPlayerLayerItem through CreateTHandler and places it through the Grid
 * attached-property handlers. Mouse-down, mouse-up and double-click share _lastMouseDownId and
 * _lastMouseDoubleClickId, so a swap fires only for a press and release on different blocks with
 * no double-click between. When m_IsOpenMouseWheelVlc is true, the pan, zoom and resize handlers
 * find the MultiVlcPlayersPanel under the enclosing AlphaPlayer and move or scale its control with
 * the same id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TELNERIO.VLCPlayerForm;
using System.Linq;
using DrareTra.Utilities;
using DrareTra.Enums;
using System.Windows.Threading;

namespace IxmeFen.Views.MultiLivePlay
{
    public partial class MultiVlcPlayersLayer : UserControl
    {
        /// <summary>
        /// Gate for the pan, zoom and size-sync handlers and for the transform reset after a
        /// double-click; each returns early while it is false, its starting value.
        /// </summary>
        private bool m_IsOpenMouseWheelVlc = false;
        /// <summary>
        /// Point that Pb_MouseMove subtracts from the cursor position, taken relative to the item,
        /// to get the pan offset; it starts at the origin.
        /// </summary>
        private Point previousMousePoint = new Point(0, 0);
        public MultiBlocksGridTool<VlcPlayerLayerItem> MultiBlocksTool { get; private set; }
        public MultiVlcPlayersLayer()
        {
            InitializeComponent();
            // Points the StoryboardEnter resource at grLayout, so beginning that storyboard
            // animates the grid.
            Storyboard.SetTarget((Storyboard)Resources["StoryboardEnter"], this.grLayout);


            // brLayout starts hidden and fully transparent, so both values have to change before
            // it can be seen.
            this.brLayout.Visibility = Visibility.Collapsed;
            this.brLayout.Opacity = 0;

            MultiVlcPlayersLayer.CreateDynamicLayout(this.grLayout, MultiBlocksGridTool<VlcPlayerLayerItem>.GridSize, MultiBlocksGridTool<VlcPlayerLayerItem>.GridSize);
            // Each delegate maps one tool operation onto grLayout: create a hidden item, or get or
            // set its column, row and spans as Grid attached properties.
            this.MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerLayerItem>(
                CreateTHandler,
                SetPositionOfGridHandler,
                SetRowSpanHandler,
                SetColumnSpanHandler,
                GetPositionOfGridHandler,
                GetRowSpanHandler,
                GetColumnSpanHandler);
            // ContextMenuRequest is a static event on MultiBlocksGridTool. The layer leaves it when
            // it is unloaded and joins it again when it is loaded, so a discarded layer is not kept.
            MultiBlocksGridTool.ContextMenuRequest += new Action<int>(MultiBlocksGridTool_ContextMenuRequest);

            // Together with the Unloaded removal, each load subscribes again to the static event.
            this.Loaded += MultiVlcPlayersLayer_Loaded;
            this.Unloaded += (s, e) => MultiBlocksGridTool.ContextMenuRequest -= MultiBlocksGridTool_ContextMenuRequest;
        }
        private void MultiVlcPlayersLayer_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps exactly one subscription, because on the first load the
            // constructor has already added the handler and a second add would run it twice per
            // request.
            MultiBlocksGridTool.ContextMenuRequest -= MultiBlocksGridTool_ContextMenuRequest;
            MultiBlocksGridTool.ContextMenuRequest += MultiBlocksGridTool_ContextMenuRequest;
        }
        /// <summary>
        /// With no argument this toggles the Esc hint, and true or false sets it directly. For
        /// example, with imgEsc visible, SwitchEscTips() collapses it, while SwitchEscTips(true)
        /// leaves it visible.
        /// </summary>
        public void SwitchEscTips(bool? isShow = null)
        {
            bool isVisible = isShow == null ? this.imgEsc.Visibility != System.Windows.Visibility.Visible : isShow.Value;
            this.imgEsc.Visibility = isVisible ? Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Runs the change on the application dispatcher, so it can be called from any thread. obj
        /// must be a boxed bool, because the cast throws on anything else.
        /// </summary>
        private void SetMultiLivePlayersCtrEnabled(object obj)
        {
            App.Current.Dispatcher.Invoke(() =>
            {
                this.IsEnabled = (bool)obj;
            });
        }
        /// <summary>
        /// Opens the right-click menu of the layer item with the raised id. It does so only when
        /// MultiLivePlayersCtr knows a block with that id and that block's player is not stopping.
        /// </summary>
        private void MultiBlocksGridTool_ContextMenuRequest(int id)
        {
            var block = MultiLivePlayersCtr.Current.GetPlayBlockItem(id);
            if (block == null || block.VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Stopping)
                return;
            // Expects BlockItemList to hold a layer item with the same id.
            this.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id).ContextMenu.IsOpen = true;
        }
        private void SetPositionOfGridHandler(VlcPlayerLayerItem item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }
        private void SetRowSpanHandler(VlcPlayerLayerItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }
        private void SetColumnSpanHandler(VlcPlayerLayerItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }
        /// <summary>
        /// Item1 is the column and Item2 is the row, the same order in which
        /// SetPositionOfGridHandler receives them.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerLayerItem item)
        {
            int column = Grid.GetColumn(item);
            int row = Grid.GetRow(item);
            return new Tuple<int, int>(column, row);
        }
        /// <summary>
        /// An item that never had a span set reports Grid's default span of 1.
        /// </summary>
        private int GetRowSpanHandler(VlcPlayerLayerItem item)
        {
            return Grid.GetRowSpan(item);
        }
        private int GetColumnSpanHandler(VlcPlayerLayerItem item)
        {
            return Grid.GetColumnSpan(item);
        }
        /// <summary>
        /// Each block starts hidden and is added to grLayout at once. Its press, release and
        /// double-click handlers drive selection and swapping, and its SizeChanged handler keeps
        /// the panel control sized to it.
        /// </summary>
        private VlcPlayerLayerItem CreateTHandler(int id)
        {
            VlcPlayerLayerItem item = new VlcPlayerLayerItem { Id = id };
            item.Visible = false;
            this.grLayout.Children.Add(item);

            item.MouseDown += this.Pb_MouseDown;
            item.MouseUp += this.Pb_MouseUp;
            item.MouseDoubleClick += this.VlcPlayerLayerItem_MouseDoubleClick;
            item.SizeChanged += Pb_SizeChanged;
            return item;
        }
        /// <summary>
        /// 创建动态布局
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public static void CreateDynamicLayout(Grid grid, int row, int col)
        {
            grid.RowDefinitions.Clear();

            for (int r = 0; r < row; r++)
            {
                grid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition { Height = new System.Windows.GridLength(100, GridUnitType.Star) });
            }

            grid.ColumnDefinitions.Clear();

            for (int c = 0; c < col; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(100, GridUnitType.Star) });
            }
        }


        /// <summary>
        /// Raises the tool's double-click event for the sender. Items made by CreateTHandler are
        /// wired to VlcPlayerLayerItem_MouseDoubleClick instead.
        /// </summary>
        private void Pb_MouseDoubleClick(object sender, System.Windows.Input.MouseEventArgs e)
        {

            VlcPlayerLayerItem item = sender as VlcPlayerLayerItem;
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);
        }

        /// <summary>
        /// Id of the block the current press started on. Pb_MouseUp compares it with the block
        /// released on to detect a drag onto another block.
        /// </summary>
        int? _lastMouseDownId = null;
        /// <summary>
        /// Set by a double-click, so that the release ending it is not read as a drag.
        /// </summary>
        int? _lastMouseDoubleClickId = null;
        /// <summary>
        /// Size of the last double-clicked block while it did not fill the layer in either width or
        /// height.
        /// </summary>
        private double currentWidth;
        private double currentHeight;
        /// <summary>
        /// Cleared on each release; Pb_MouseMove pans only while this is true.
        /// </summary>
        private bool MoveFlag;
        /// <summary>
        /// Completes a drag. For example, a press on id 2 and a release on id 5 while 5 is selected
        /// moves the selection to 2 and requests an exchange for (5, 2). If 5 was not selected, 5
        /// becomes selected instead.
        /// </summary>
        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            VlcPlayerLayerItem item = sender as VlcPlayerLayerItem;
            if (_lastMouseDownId != null && _lastMouseDownId.Value != item.Id && _lastMouseDoubleClickId == null)
            {
                if (MultiBlocksGridTool.SelectedId == item.Id)
                {
                    MultiBlocksGridTool.SelectedId = _lastMouseDownId.Value;
                }
                else
                {
                    MultiBlocksGridTool.SelectedId = item.Id;
                }
                MultiBlocksGridTool.InvokeExchangeBlockRequest(item.Id, _lastMouseDownId.Value);
            }
            // The press state is reset on every release, including a release on the same block, so
            // the next press starts fresh.
            _lastMouseDownId = null;
            _lastMouseDoubleClickId = null;
            MoveFlag = false;
        }

        /// <summary>
        /// Records the press for Pb_MouseUp, then reports the clicked id as the new selection
        /// before any highlight changes.
        /// </summary>
        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {
            VlcPlayerLayerItem item = sender as VlcPlayerLayerItem;
            _lastMouseDownId = item.Id;
            MultiBlocksGridTool.InvokeSelectedItemChanged(item.Id);

            // Marks only the pressed item as selected and clears all others; MultiVlcPlayersHost
            // turns this static switch off.
            if (VlcPlayerLayerItem.IsEnableSelected)
            {
                foreach (VlcPlayerLayerItem vlcLayerItem in this.MultiBlocksTool.BlockItemList)
                {
                    vlcLayerItem.IsSelected = vlcLayerItem == item;
                }
            }
        }

        private void VlcPlayerLayerItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VlcPlayerLayerItem item = sender as VlcPlayerLayerItem;
            // Saves the block's size only when it differs from the layer in both width and height.
            // Sizes are rounded to whole pixels first, so a width of 799.6 counts as equal to 800.
            if (Convert.ToInt32(item.ActualWidth) != Convert.ToInt32(this.ActualWidth)
                && Convert.ToInt32(item.ActualHeight) != Convert.ToInt32(this.ActualHeight))
            {
                currentWidth = item.ActualWidth;
                currentHeight = item.ActualHeight;
            }
            // Clearing the press id keeps the release that follows from being read as a drag onto
            // another block.
            _lastMouseDownId = null;

            // A second double-click arriving within about 50 ms of the first is ignored.
            if (_isScreenDbClick) return;
            System.Threading.Tasks.Task.Run(async () =>
            {
                _isScreenDbClick = true;
                await System.Threading.Tasks.Task.Delay(50);
                _isScreenDbClick = false;
            });

            _lastMouseDoubleClickId = item.Id;
            MultiBlocksGridTool.InvokeItemDoubleClicked(item, item.Id);

            // If the block fills the layer after the event is raised, every block with a non-blank
            // uid gets its aspect ratio reset from its picture width and height.
            if (Convert.ToInt32(item.ActualWidth) == Convert.ToInt32(this.ActualWidth)
                    && Convert.ToInt32(item.ActualHeight) == Convert.ToInt32(this.ActualHeight))
            {
                var playBlockItems = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                foreach (var playBlockItem in playBlockItems)
                {
                    if (playBlockItem.PlayInfo != null && !string.IsNullOrWhiteSpace(playBlockItem.PlayInfo.uid))
                    {
                        var temp = MultiLivePlayersCtr.Current.GetPlayBlockItem(playBlockItem.Id);
                        if (temp != null)
                            temp.SetAspectRatio(temp.VlcPlayerCtl.PictureWidth, temp.VlcPlayerCtl.PictureHeight);
                    }
                }
            }

            if (!m_IsOpenMouseWheelVlc)
                return;

            // Walks up the visual tree to the enclosing AlphaPlayer, because the video panel is
            // reached through its bckgnd content.
            var ctr = VisualTreeHelper.GetParent(item);
            while (ctr != null && !(ctr is global::Airhack.AlphaPlayer))
            {
                ctr = VisualTreeHelper.GetParent(ctr);
            }
            if (ctr is global::Airhack.AlphaPlayer alphaPlayer)
            {
                var userControl = alphaPlayer.bckgnd;
                // Expects bckgnd to hold a Grid whose first child is a MultiVlcPlayersPanel; if
                // that child is anything else, the reset is skipped.
                if (((userControl.Content as Grid).Children != null) && ((userControl.Content as Grid).Children.Count > 0) && ((userControl.Content as Grid).Children[0] is MultiVlcPlayersPanel panel))
                {
                    // The panel control with this block's id is returned to an unpanned position.
                    var borderCtl = panel.MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                    if (borderCtl != null)
                    {
                        TranslateTransform ttform = borderCtl.RenderTransform as TranslateTransform;
                        if (ttform is null)
                        {
                            ttform = new TranslateTransform();
                            borderCtl.RenderTransform = ttform;
                        }
                        ttform.X = 0;
                        ttform.Y = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Pans the matching panel control while MoveFlag is set, but only up or left, and only as
        /// far as the control still covers the item.
        /// </summary>
        private void Pb_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
                return;
            System.Console.WriteLine("Pb_MouseMove");
            if (MoveFlag)
            {
                var item = sender as VlcPlayerLayerItem;
                Point point = e.GetPosition(item);
                var ctr = VisualTreeHelper.GetParent(item);
                while (ctr != null && !(ctr is global::Airhack.AlphaPlayer))
                {
                    ctr = VisualTreeHelper.GetParent(ctr);
                }
                if (ctr is global::Airhack.AlphaPlayer alphaPlayer)
                {
                    var userControl = alphaPlayer.bckgnd;
                    if (((userControl.Content as Grid).Children != null) && ((userControl.Content as Grid).Children.Count > 0) && ((userControl.Content as Grid).Children[0] is MultiVlcPlayersPanel panel))
                    {
                        var borderCtl = panel.MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                        if (borderCtl != null && borderCtl.IsPictureShow)
                        {
                            TranslateTransform ttform = borderCtl.RenderTransform as TranslateTransform;
                            if (ttform is null)
                            {
                                ttform = new TranslateTransform();
                                borderCtl.RenderTransform = ttform;
                            }
                            // Any movement right or down from previousMousePoint snaps that axis
                            // back to 0 and leaves the other axis as it was.
                            if ((point.X - previousMousePoint.X) > 0 || (point.Y - previousMousePoint.Y > 0))
                            {
                                if ((point.X - previousMousePoint.X) > 0)
                                    ttform.X = 0;
                                if ((point.Y - previousMousePoint.Y > 0))
                                {
                                    ttform.Y = 0;
                                    return;
                                }
                            }
                            else
                            {
                                // Both offsets are zero or negative here, and the move is refused
                                // if it would uncover the item's edge. For example, with the item
                                // 400 wide and the control 500 wide, dx = -80 gives 480, which is
                                // within 500, so X becomes -80; dx = -120 gives 520, so nothing
                                // moves.
                                if ((item.ActualWidth - (point.X - previousMousePoint.X) > borderCtl.ActualWidth)
                                    || (item.ActualHeight - (point.Y - previousMousePoint.Y) > borderCtl.ActualHeight))
                                    return;
                                ttform.X = point.X - previousMousePoint.X;
                                ttform.Y = point.Y - previousMousePoint.Y;
                            }
                        }
                    }
                }


            }
        }


        /// <summary>
        /// Zooms the matching panel control by Delta / 20 pixels per event, so one standard wheel
        /// notch of 120 changes the width and the height by 6 each.
        /// </summary>
        private void Pb_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
                return;
            var item = sender as VlcPlayerLayerItem;
            System.Console.WriteLine($"Pb_MouseWheel：{item.Id}");

            var ctr = VisualTreeHelper.GetParent(item);
            while (ctr != null && !(ctr is global::Airhack.AlphaPlayer))
            {
                ctr = VisualTreeHelper.GetParent(ctr);
            }
            if (ctr is global::Airhack.AlphaPlayer alphaPlayer)
            {
                var userControl = alphaPlayer.bckgnd;
                if (((userControl.Content as Grid).Children != null) && ((userControl.Content as Grid).Children.Count > 0) && ((userControl.Content as Grid).Children[0] is MultiVlcPlayersPanel panel))
                {
                    var borderCtl = panel.MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                    if (borderCtl == null || !borderCtl.IsPictureShow)
                        return;
                    // Shrinking stops once both sides would fall below the item's size. For
                    // example, a 400x300 control over a 400x300 item ignores Delta -120, which
                    // would give 394x294, while Delta 120 grows it to 406x306.
                    if (borderCtl.ActualWidth + e.Delta / 20.0 < item.ActualWidth && borderCtl.ActualHeight + e.Delta / 20.0 < item.ActualHeight && e.Delta < 0)
                        return;
                    // Growth is capped by width alone, at 5000.
                    if (borderCtl.ActualWidth + e.Delta / 20.0 > 5000)
                        return;
                    // Both sides change by the same amount rather than in proportion, so repeated
                    // zooming changes the aspect ratio.
                    borderCtl.Width = borderCtl.ActualWidth + e.Delta / 20.0;
                    borderCtl.Height = borderCtl.ActualHeight + e.Delta / 20.0;
                }
            }
        }

        /// <summary>
        /// Whenever the item resizes in this mode, the panel control is set back to the item's
        /// exact size, which also discards any wheel zoom.
        /// </summary>
        private void Pb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!m_IsOpenMouseWheelVlc)
                return;
            var item = sender as VlcPlayerLayerItem;
            System.Console.WriteLine($"Pb_MouseWheel：{item.Id}");

            var ctr = VisualTreeHelper.GetParent(item);
            while (ctr != null && !(ctr is global::Airhack.AlphaPlayer))
            {
                ctr = VisualTreeHelper.GetParent(ctr);
            }
            if (ctr is global::Airhack.AlphaPlayer alphaPlayer)
            {
                var userControl = alphaPlayer.bckgnd;
                if (((userControl.Content as Grid).Children != null) && ((userControl.Content as Grid).Children.Count > 0) && ((userControl.Content as Grid).Children[0] is MultiVlcPlayersPanel panel))
                {
                    var borderCtl = panel.MultiBlocksTool.GetVlcPlayerCtl(item.Id, true, false);
                    if (borderCtl == null)
                        return;

                    borderCtl.Width = item.ActualWidth;
                    borderCtl.Height = item.ActualHeight;
                }
            }
        }


        /// <summary>
        /// Last cursor point, relative to this control, during a camera-pan drag; null means no
        /// drag is in progress.
        /// </summary>
        private Point? _pt;
        private TranslateTransform _cameraPanTTform;
        /// <summary>
        /// Adds the cursor movement since the last event to _cameraPanTTform, which must be set
        /// before a drag. For example, with _pt at (100, 100), moving the cursor to (110, 95)
        /// shifts the transform 10 right and 5 up, and (110, 95) becomes the new _pt.
        /// </summary>
        private void GrCameraPan_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!_pt.HasValue)
                return;
            Point point = e.GetPosition(this);
            _cameraPanTTform.X += point.X - _pt.Value.X;
            _cameraPanTTform.Y += point.Y - _pt.Value.Y;
            _pt = point;
        }

        private void GrCameraPan_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _pt = e.GetPosition(this);
        }

        /// <summary>
        /// Leaving the area ends the drag, so panning needs a new press after re-entry.
        /// </summary>
        private void GrCameraPan_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _pt = null;
        }

        private void GrCameraPan_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _pt = null;
        }

        /// <summary>
        /// Debounce flag for VlcPlayerLayerItem_MouseDoubleClick; ResetScreenDbClick clears it
        /// after 350 ms.
        /// </summary>
        private bool _isScreenDbClick = false;
        private async System.Threading.Tasks.Task ResetScreenDbClick()
        {
            await System.Threading.Tasks.Task.Delay(350);
            _isScreenDbClick = false;
        }
    }
}
