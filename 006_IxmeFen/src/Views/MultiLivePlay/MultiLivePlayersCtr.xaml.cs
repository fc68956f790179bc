/*
 * Hosts a grid of live video players where each block pairs a player control in a back panel with
 * an overlay item in a front layer. Both are kept in the same grid mode, and each pair is wrapped
 * on demand in a view model cached by block id. Players run inside AddIn child processes.
 * StartAddInProcess spreads the blocks over a configured number of processes and records in static
 * collections which process serves which block id. It then starts a background loop that restarts
 * dead or missing processes and reloads the affected blocks. Mode switches stop, resume and
 * re-resolve playback, and the panel's Loaded and Unloaded events close and reopen devices.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DrareTra.Actions;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using DrareTra.Utilities;
using IxmeFen.Device;
using IxmeFen.Event;
using IxmeFen.ViewModels;

namespace IxmeFen.Views.MultiLivePlay
{
    /// <summary>
    /// 多路实时视频播放宫格面板
    /// </summary>
    public partial class MultiLivePlayersCtr : UserControl
    {
        #region 变量

        /// <summary>
        /// 所有宫格播放逻辑集合
        /// </summary>
        public static readonly List<VlcPlayerBlockItemVM> VlcPlayerBlockItems = new List<VlcPlayerBlockItemVM>();
        /// <summary>
        /// AddIn子进程字典集合
        /// </summary>
        public static Dictionary<int, AddInProcess> m_AddInProcessDic = new Dictionary<int, AddInProcess>();
        /// <summary>
        /// AddIn子进程集合
        /// </summary>
        public static List<AddInProcess> m_AddInProcessList = new List<AddInProcess>();
        /// <summary>
        /// 当前宫格数量
        /// </summary>
        public static int m_ProcessInBlockNum = 0;
        /// <summary>
        /// 标识是否启动后台监测线程
        /// </summary>
        private static bool m_IsBeginCheckAddInProcess = false;
        /// <summary>
        /// 启动子进程数量
        /// </summary>
        public static int m_AddInProcessNumber = 1;
        /// <summary>
        /// 播放控件容器
        /// </summary>
        private MultiVlcPlayersPanel _multiVlcPlayersPanel;
        /// <summary>
        /// 播放控件图层
        /// </summary>
        public MultiVlcPlayersLayer _multiVlcPlayersLayer;
        /// <summary>
        /// 是否已加载过
        /// </summary>
        private bool _hadLoad;
        /// <summary>
        /// 子进程监测线程
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// 当前宫格样式索引
        /// </summary>
        private int index = 1;
        #endregion

        #region 属性

        /// <summary>
        /// 唯一实例
        /// </summary>
        public static MultiLivePlayersCtr Current { get; private set; }

        /// <summary>
        /// 宫格数
        /// </summary>
        public int Mode => _multiVlcPlayersLayer.MultiBlocksTool.Mode;

        /// <summary>
        /// 正在查看的宫格ID
        /// </summary>
        public int ViewingItemId => _multiVlcPlayersLayer.MultiBlocksTool.ViewingItemId;

        #endregion

        #region 事件

        /// <summary>
        /// Raised at the end of SwitchMode with the old and new block counts, once both grid tools
        /// have switched and view models for the visible blocks exist.
        /// </summary>
        public event Action<int,int> ModeChanged;

        #endregion

        #region 构造

        public MultiLivePlayersCtr()
        {
            InitializeComponent();
            // Current is set before the design-mode check, so a designer instance also becomes
            // Current, while only runtime instances build players and start processes.
            Current = this;

            if (DesignerProperties.GetIsInDesignMode(this)) return;
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The panel holds the player controls and the layer holds the overlay items; both are
            // wrapped in the AirControlPlayer that becomes the border's child.
            _multiVlcPlayersPanel = new MultiVlcPlayersPanel();      //子控件容器
            _multiVlcPlayersLayer = new MultiVlcPlayersLayer();     //子控件图层标题层控件

            //多控件容器
            brContainer.Child = new global::Airhack.AirControlPlayer
            {
                Back = _multiVlcPlayersPanel,
                Front = _multiVlcPlayersLayer
            };

            // Loaded fires on every reattach, not only the first, so devices closed by Unloaded
            // are reopened each time the view comes back.
            _multiVlcPlayersPanel.Loaded += _multiVlcPlayersPanel_Loaded;         //多播放控件容器加载完成
            _multiVlcPlayersPanel.Unloaded += _multiVlcPlayersPanel_Unloaded;     //多播放控件容器离开

            // Clearing the device tree closes every cached block that still has a device uid.
            DeviceMgr.DeviceTreeCleared += DeviceMgr_DeviceTreeCleared;         //设备树被清空

            // GetPlayBlockItem pairs panel and layer items by id and returns null when either side
            // lacks the id, so both tools must always be initialised and switched to the same
            // mode.
            _multiVlcPlayersPanel.MultiBlocksTool.InitWithMode(4);               //默认为4宫格
            _multiVlcPlayersLayer.MultiBlocksTool.InitWithMode(4);              //图层

            {
                //从控件加载完成后，初始化默认宫格的组件模型
                for (int i = 0; i < 4; i++)
                    GetPlayBlockItem(i);
            }

            // Process start-up runs on a thread pool task that calls
            // backgroundWorker.RunWorkerAsync when it finishes; the DoWork handler attached on the
            // next line is what that call runs.
            StartAddInProcess(m_AddInProcessNumber);
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
        }

        /// <summary>
        /// 启动监听线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The loop has no exit condition and runs until the application ends; each pass is
            // wrapped in try/catch, so an exception only logs and resets the flag before the next
            // pass.
            while (true)
            {
                try
                {
                    Thread.Sleep(500);

                    // m_IsBeginCheckAddInProcess is static and shared with the loops of any other
                    // instance, so while one pass is repairing, the others skip their turn.
                    if (m_IsBeginCheckAddInProcess == true)
                    {
                        continue;
                    }
                    m_IsBeginCheckAddInProcess = true;
                    // A repair is needed when the list or dictionary holds a null or unstarted
                    // process (ProcessId -1), when the pool size differs from
                    // m_AddInProcessNumber, or when a listed process id no longer appears among
                    // the machine's processes.
                    int nullAddInProcessCount = m_AddInProcessList.Count(p => p == null || p.ProcessId == -1);
                    int nullplayerAddInProcessCount = m_AddInProcessDic.Values.Where(p => p == null || p.ProcessId == -1).Count();

                    var killProcess = false;
                    int killProcessId = 0;
                    // Each listed process costs one full scan of the machine's processes. Only the
                    // first dead one found is recorded, so at most one dead process is removed per
                    // pass; others are caught on later passes.
                    foreach (var proc in m_AddInProcessList)
                    {
                        killProcess = GetProcByID(proc.ProcessId) == null;
                        if (killProcess == true)
                        {
                            killProcessId = proc.ProcessId;
                            break;
                        }
                    }

                    if ((nullAddInProcessCount != 0 || nullplayerAddInProcessCount != 0 || m_AddInProcessList.Count != m_AddInProcessNumber) || killProcess == true)
                    {
                        //清空空的子进程
                        m_AddInProcessList.RemoveAll(p => p == null || p.ProcessId == -1 || p.ProcessId == killProcessId);

                        //如果启动的子进程数量大于设置的 则先把原来的全部关闭
                        if (m_AddInProcessList.Count > m_AddInProcessNumber) m_AddInProcessList.ToArray().ToList().ForEach(p => { p.Shutdown(); });

                        //如果启动的子进程数量小于设置的 则补上
                        nullAddInProcessCount = m_AddInProcessNumber - m_AddInProcessList.Count;
                        // The shortfall is topped up with new KeepAlive processes appended to the
                        // end of the list. Example: with m_AddInProcessNumber 3 and one dead
                        // process removed from three, one process is started. A zero or negative
                        // shortfall starts nothing.
                        for (int i = nullAddInProcessCount; i > 0; i--)
                        {
                            AddInProcess addInProcess = new AddInProcess();
                            addInProcess.KeepAlive = true;
                            addInProcess.Start();
                            m_AddInProcessList.Add(addInProcess);

                            LogHelper.WriteLog(string.Format("StartNewAddInProcess根据宫格数量分割再次启动一个子进程：{0}", addInProcess.ProcessId));
                        }
                        
                        //按照宫格分配对应的子进程
                        int processSequence = 0;
                        // Only slots holding null or an unstarted process are reassigned,
                        // including those nulled by DisposeAddInProcess. Slots are read by keys 0
                        // to Count-1, as StartAddInProcess stored them by block id, and the block
                        // is reached by list position i, which matches its id once
                        // GetNextPlayBlockItem has sorted the list.
                        for (int i = 0; i < m_AddInProcessDic.Count; i++)
                        {
                            if ((m_AddInProcessDic[i] == null || m_AddInProcessDic[i].ProcessId == -1))
                            {
                                // Blocks map to processes in groups of m_ProcessInBlockNum.
                                // Example: with 6 blocks per process, block 7 gives 7 / 6 = 1, the
                                // second process in the list. When no process exists at that
                                // position, the slot stays empty until a later pass.
                                processSequence = (i / m_ProcessInBlockNum);
                                Console.WriteLine("当前子进程索引：" + processSequence);
                                var childPro = (m_AddInProcessList.Count > processSequence ? m_AddInProcessList[processSequence] : null);

                                //第一窗口获取的默认进程
                                if (processSequence == 0 && childPro != null)
                                {
                                    // If the process at position 0 already serves a block outside
                                    // the first group, the list is reversed so the first group
                                    // takes the process from the other end. Example: with 6 per
                                    // group, if the last slot holding that process is key 9, order
                                    // A,B,C becomes C,B,A and the block gets C.
                                    var sq = m_AddInProcessDic.LastOrDefault(p => p.Value != null && p.Value.ProcessId == childPro.ProcessId);
                                    if (sq.Value != null && sq.Value.ProcessId != -1)
                                    {
                                        if (sq.Key >= m_ProcessInBlockNum)
                                        {
                                            List<AddInProcess> processListCopy = new List<AddInProcess>();
                                            processListCopy.AddRange(m_AddInProcessList);
                                            m_AddInProcessList.Clear();
                                            for (int w = processListCopy.Count - 1; w >= 0; w--)
                                            {
                                                m_AddInProcessList.Add(processListCopy[w]);
                                            }
                                            childPro = m_AddInProcessList[processSequence];
                                        }
                                    }
                                }

                                if (childPro != null)
                                {
                                    Console.WriteLine(string.Format("当前子进程ID：{0}——当前子进程索引：{1}", childPro.ProcessId, processSequence));
                                }

                                // When no started process is available, the slot stays null or -1,
                                // so the next pass counts it again and retries.
                                if (childPro == null || childPro.ProcessId == -1)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The slot is updated before loading, so it no longer counts
                                    // as empty on the next pass.
                                    m_AddInProcessDic[i] = childPro;
                                    _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList[i].LoadAddIn(childPro);
                                }
                            }
                        }
                    }
                    // This second pause keeps the flag set for another half second after every
                    // pass that got this far.
                    Thread.Sleep(500);
                    m_IsBeginCheckAddInProcess = false;
                }
                catch (Exception ex)
                {
                    // Resetting the flag here keeps a failed pass from blocking every later check.
                    m_IsBeginCheckAddInProcess = false;
                    LogHelper.WriteLog("StartNewAddInProcess再次启动一个子进程发生异常：" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 启动子进程
        /// </summary>
        /// <param name="processNumber"></param>
        private void StartAddInProcess(int processNumber)
        {
            // Runs on the thread pool, so the constructor returns before any process has started.
            // The pool list is cleared first, while dictionary entries are overwritten per block
            // id rather than removed.
            Task.Run(() =>
            {
                try
                {
                    m_AddInProcessList.Clear();

                    // Blocks per process is 16 / processNumber plus the remainder. Example:
                    // processNumber 3 gives 5 + 1 = 6, so with 16 blocks, 0–5 share the first
                    // process, 6–11 the second and 12–15 the third; processNumber 1 gives 16, one
                    // process for all. Zero throws DivideByZeroException, which the catch logs.
                    const int blockParentCount = 16;
                    int parentDivCount = blockParentCount / processNumber;      //计算出每个子进程占窗口数量
                    int remainder = blockParentCount % processNumber;       //将可能的余下的进行平均分配
                    m_ProcessInBlockNum = parentDivCount + remainder;
                    int processInBlockCount = 0;

                    //启动第一个子进程 供16分屏使用
                    AddInProcess addInProcess = new AddInProcess();
                    addInProcess.KeepAlive = true;
                    addInProcess.Start();
                    m_AddInProcessList.Add(addInProcess);
                    LogHelper.WriteLog(string.Format("StartAddInProcess默认启动一个子进程：{0}", addInProcess.ProcessId));

                    //给每个播放面板分配合适的子进程
                    foreach (var blockItem in _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray())
                    {
                        // The counter tracks blocks on the current process. When it reaches
                        // m_ProcessInBlockNum, a new process is started and the counter restarts
                        // at one for the block that triggered it.
                        if (processInBlockCount < m_ProcessInBlockNum)
                        {
                            //占用该子进程的窗口数量小于平均分配窗口数量 则继续占用该子进程
                            processInBlockCount += 1;
                        }
                        else
                        {
                            //占用该子进程的窗口数量大于等于平均分配窗口数量 则单独启动一个新的子进程
                            processInBlockCount = 0;
                            addInProcess = new AddInProcess();
                            addInProcess.KeepAlive = true;
                            addInProcess.Start();
                            m_AddInProcessList.Add(addInProcess);
                            processInBlockCount += 1;
                            LogHelper.WriteLog(string.Format("StartAddInProcess根据宫格数量分割再次启动一个子进程：{0}", addInProcess.ProcessId));
                        }

                        // Each block id maps to the process that hosts it; the monitor loop later
                        // reads and repairs these slots by id.
                        if (!m_AddInProcessDic.ContainsKey(blockItem.Id))
                        {
                            m_AddInProcessDic.Add(blockItem.Id, addInProcess);
                        }
                        else
                        {
                            m_AddInProcessDic[blockItem.Id] = addInProcess;
                        }

                        // A block that already has both a process and a player is not reloaded,
                        // though its dictionary entry is still set to the newly assigned process.
                        if (blockItem._addInProcess == null || blockItem.VlcPlayer == null)
                        {
                            blockItem.LoadAddIn(addInProcess);
                        }
                    }

                    // The monitor starts only after every block has been assigned. It is also
                    // started from the catch, so after a failed start-up the loop can still start
                    // and assign processes.
                    backgroundWorker.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("StartAddInProcess初始化启动一个子进程发生异常：" + ex.ToString());
                    backgroundWorker.RunWorkerAsync();
                }
            });
        }

        /// <summary>
        /// 根据进程ID获取子进程
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Process GetProcByID(int id)
        {
            // Scans every process on the machine and returns null when none has the id; the
            // monitor loop treats that as a dead child.
            Process[] processes = Process.GetProcesses();
            return processes.FirstOrDefault(pr => pr.Id == id);
        }

        /// <summary>
        /// 释放指定ID宫格的子进程
        /// </summary>
        /// <param name="blockId"></param>
        public void DisposeAddInProcess(int blockId)
        {
            AddInProcess aip = null;
            m_AddInProcessDic.TryGetValue(blockId, out aip);
            // The slot is set to null rather than removed, so the key stays. The monitor loop's
            // next pass sees an empty slot and loads a process from the pool into that block
            // again.
            if (aip != null)
            {
                aip?.Shutdown();
                m_AddInProcessDic[blockId] = null;
                LogHelper.WriteLog(string.Format("释放子进程，宫格ID为：{0}", blockId));
            }
        }


        #endregion

        #region 切换宫格

        /// <summary>
        /// 切换宫格下一个宫格
        /// </summary>
        public void SwitchBlocksMode(bool isNext)
        {
            // index steps through the keys of BlocksModeActionsDict and wraps at both ends.
            // Example: with four keys, stepping forward from 3 gives 0 and stepping back from 0
            // gives 3.
            index += isNext ? 1 : -1;
            var keys = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();

            if (index < 0)
                index = keys.Length - 1;
            if (index >= keys.Count())
                index = 0;

            // SwitchMode re-syncs index to the chosen mode's position, so later steps continue
            // from it.
            int toMode = keys[index];
            SwitchMode(toMode);
        }

        /// <summary>
        /// 切换宫格样式
        /// </summary>
        /// <param name="toMode">转换宫格数</param>
        /// <param name="IsAutoUpdateResolution">是否自动更新相应分辨率</param>
        public void SwitchMode(int toMode, bool IsAutoUpdateResolution = true)
        {
            //切换前，逻辑上停止之前的播放，与恢复之后的播放
            if (toMode == 1)//1层，关闭播放的
            {
                // Moving to one block selects block 0, deselects blocks 1–3 and sends
                // StopPlayDevice for any of them that are playing; blocks above 3 are not touched
                // in this branch.
                MultiBlocksGridTool.SelectedId = 0;

                for (int i = 1; i < 4; i++)
                {
                    var block = GetPlayBlockItem(i);
                    if (block != null && block?.LayerItem?.IsSelected == true)
                        block.LayerItem.IsSelected = false;

                    if (block?.IsPlaying == true)
                        EventMgr.TriggerEvent(EventId.StopPlayDevice, block?.PlayInfo?.uid);
                }
            }
            else if (toMode == 4)//4层时，恢复播放的
            {
                // Moving to four blocks sends StartPlayDevice for blocks 1–3 whose IsPlaying is
                // still true.
                for (int i = 1; i < 4; i++)
                {
                    var block = GetPlayBlockItem(i);
                    if (block?.IsPlaying == true)
                        EventMgr.TriggerEvent(EventId.StartPlayDevice, block?.PlayInfo?.uid);
                }
            }

            // The old mode must be read before either tool switches, since Mode reads the layer
            // tool.
            var fromMode = Mode;

            _multiVlcPlayersPanel.MultiBlocksTool.SwitchMode(toMode);
            _multiVlcPlayersLayer.MultiBlocksTool.SwitchMode(toMode);

            System.Windows.Threading.Dispatcher.Yield(System.Windows.Threading.DispatcherPriority.Normal);

            {
                //SwitchMode后，初始化当前宫格的组件模型
                for (int i = 0; i < toMode; i++)
                    GetPlayBlockItem(i);
            }

            // With resolution updating, the selection step runs at the end of UpdateResolution on
            // a pool thread; otherwise it runs here. Either way a selection at or beyond the new
            // count falls back to 0. Example: SelectedId 5 when switching to 4 selects 0.
            if (IsAutoUpdateResolution)
            {
                // 更新分辨率
                Task.Run(() =>
                {
                    UpdateResolution(fromMode, toMode);
                });
            }
            else
            {
                // 选中ID处理
                if (MultiBlocksGridTool.SelectedId >= toMode)
                    MultiBlocksGridTool.InvokeSelectedItemChanged(Mode == 1 ? MultiBlocksGridTool.SelectedId : 0);
                else
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
            }

            // Subscribers may be notified before a background resolution update has finished.
            ModeChanged?.Invoke(fromMode, toMode);
            var modes = _multiVlcPlayersLayer.MultiBlocksTool.BlocksModeActionsDict.Keys.ToArray();
            // Finds the new mode among the dictionary keys so SwitchBlocksMode steps from the real
            // mode even after a direct call; a mode not among the keys leaves index unchanged.
            for (int i = 0; i < modes.Length; i++)
            {
                if (toMode == modes[i])
                {
                    index = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the given uid in block 1, then adds its view model to the cache if absent;
        /// GetPlayBlockItem already caches new view models, so the check only prevents a duplicate
        /// entry.
        /// </summary>
        private async void PlayDevice(string deviceCode = "3HKC0542053CE2Y")
        {
            var item = GetPlayBlockItem(1);

            await item.OpenDevice(new UserInfor()
            {
                uid = deviceCode
            });

            //记录正在播放的窗口
            if (!VlcPlayerBlockItems.Contains(item))
                VlcPlayerBlockItems.Add(item);
        }

        #endregion

        #region 状态获取

        /// <summary>
        /// 获取优先级最大的播放面板项
        /// </summary>
        public VlcPlayerBlockItemVM GetMaxLevelPlayBlockItem()
        {
            // Returns the first cached block, in insertion order, that is selected but not
            // playing, or null when none matches.
            return VlcPlayerBlockItems.FirstOrDefault(p => !p.IsPlaying && p.LayerItem.IsSelected);
        }

        /// <summary>
        /// 根据ID获取播放面板项
        /// </summary>
        public VlcPlayerBlockItemVM GetPlayBlockItem(int id)
        {
            // View models are created on first request and kept in the static list; when either
            // the panel or the layer lacks the id, null is returned and nothing is cached.
            var vm = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == id);
            if (vm != null) return vm;

            var ctl = _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (ctl == null) return null;

            var lay = _multiVlcPlayersLayer.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == id);
            if (lay == null) return null;

            var t = new VlcPlayerBlockItemVM(ctl, lay);
            VlcPlayerBlockItems.Add(t);
            return t;
        }

        /// <summary>
        /// 获取正在播放的第一个面板中的逻辑
        /// </summary>
        public VlcPlayerBlockItemVM GetFirstPlayingVM()
        {
            // Uses cache insertion order, which can differ from id order.
            return VlcPlayerBlockItems.Where(t => t.IsPlaying).FirstOrDefault();
        }

        /// <summary>
        /// 获取下一个播放面板项
        /// </summary>
        public VlcPlayerBlockItemVM GetNextPlayBlockItem()
        {
            var c = 0;
            // Writes the id-sorted order back into BlockItemList in place, so list positions match
            // ids for this method and for the monitor loop, which indexes the list by position.
            foreach (var vlcPlayerPanelItem in _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.OrderBy(n => n.Id).ToArray())
            {
                _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList[c] = vlcPlayerPanelItem;
                c += 1;
            }
            // First choice is the lowest visible block (id below Mode) with no device uid; the
            // predicate calls GetPlayBlockItem, so view models are created for the blocks it
            // checks.
            var item = _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id < Mode &&
                    string.IsNullOrWhiteSpace(GetPlayBlockItem(p.Id)?.PlayInfo?.uid));

            //优先播放空闲区块

            if (item != null) return GetPlayBlockItem(item.Id);

            //空闲区块没有了，切换优先级最高的选中区块
            var selectedId = MultiBlocksGridTool.SelectedId;
            // Second choice is the selected block. It is returned when some block is being viewed
            // (ViewingItemId not -1), when it has no uid, or when its state is NullionVideo,
            // NullionAudio, Disposed or Offline.
            var layerItem = _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.FirstOrDefault(p => p.Id == selectedId);
            var blockItem = layerItem == null ? null : GetPlayBlockItem(layerItem.Id);

            if (layerItem != null)
            {
                if (ViewingItemId != -1 || (string.IsNullOrWhiteSpace(blockItem?.PlayInfo?.uid))
                    || layerItem.PlayerStateType == PlayerStateTypeEnum.NullionVideo
                    || layerItem.PlayerStateType == PlayerStateTypeEnum.NullionAudio
                    || layerItem.PlayerStateType == PlayerStateTypeEnum.Disposed
                    || layerItem.PlayerStateType == PlayerStateTypeEnum.Offline) return blockItem;
            }

            //都不满足，返回选中的或最后一个屏幕
            var id = Mode - 1;
            // Fallback is the selected block when its id is visible, otherwise the last visible
            // block. Example: Mode 4 with SelectedId -1 returns block 3.
            if (selectedId > -1 && selectedId < Mode)
                id = selectedId;
            return GetPlayBlockItem(id);
        }

        /// <summary>
        /// 获取所有播放区块
        /// </summary>
        /// <returns></returns>
        public List<VlcPlayerBlockItemVM> GetAllPlayBlocks()
        {
            var result = new List<VlcPlayerBlockItemVM>();
            // Follows panel list order and leaves out blocks that have no cached view model yet.
            foreach (var ctl in _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.ToArray())
            {
                var t = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == ctl.Id);
                if (t != null)
                    result.Add(t);
            }
            return result;
        }

        #endregion

        #region 控制函数

        /// <summary>
        /// 播放设备
        /// </summary>
        /// <param name="codes">依次为1~N设备码</param>
        public async void PlayDeviceCodes(params string[] codes)
        {
            // Codes go to blocks 0, 1, 2 and so on, and each open is awaited before the next.
            // Codes beyond the current mode are ignored: five codes in 4-block mode open four
            // devices. Being async void, the call cannot be awaited by its caller.
            if (codes == null) return;

            for (int i = 0; i < codes.Length && i < _multiVlcPlayersPanel.MultiBlocksTool.Mode; i++)
            {
                await GetPlayBlockItem(i).OpenDevice(new UserInfor
                {
                    uid = codes[i]
                });
            }
        }

        /// <summary>
        /// 播放URLs
        /// </summary>
        public void PlayUrls(params string[] urls)
        {
            if (urls == null) return;

           PlayDevice(null);
        }

        /// <summary>
        /// 切换全屏
        /// </summary>
        /// <param name="isFullScreen"></param>
        public void SwitchFullScreen(bool isFullScreen)
        {
            // Does nothing while the preview full-screen window is open. Otherwise the event
            // carries isFullScreen, the Esc tip is shown, and CheckToHideTips goes to MessageTips
            // to hide it later.
            if (PreviewLivePlayFullScreenWindow.Current != null) return;
            EventMgr.TriggerEvent(EventId.ToMultiLivingFullScreen, isFullScreen);

            Current.SwitchEscTips(true);

            vm_SettingsMenuCtl.MessageTips(CheckToHideTips);
        }

        /// <summary>
        /// 切换退出自定义全屏是否显示
        /// </summary>
        public void SwitchEscTips(bool? isShow = null)
        {
            _multiVlcPlayersLayer.SwitchEscTips(isShow);
        }

        /// <summary>
        /// 恢复控制按钮
        /// </summary>
        public void ResumeCtl(int blockId = -1)
        {
            var layers = _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.ToArray();
            foreach (var layer in layers)
            {
                // The default blockId of -1 resumes controls on every block; any other value
                // resumes only the block with that id.
                if (layer.Id == blockId || blockId == -1)
                    layer.ResumeCtl();
            }
        }

        #endregion

        #region 生命周期

        public void Dispose()
        {
            // The view-model cache is static, so clearing it here empties it for any instance.
            // Current is cleared last.
            SquaredAction.UserToMultiPlayHandler = null;
            var ctls = _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.ToArray();
            foreach (var ctl in ctls)
                ctl.Dispose();
            VlcPlayerBlockItems.Clear();
            _multiVlcPlayersPanel.MultiBlocksTool.BlockItemList.Clear();
            _multiVlcPlayersLayer.MultiBlocksTool.BlockItemList.Clear();
            Current = null;
        }
        #endregion
        #region 事件处理

        /// <summary>
        /// 视图容器加载之后
        /// </summary>
        private async void _multiVlcPlayersPanel_Loaded(object sender, RoutedEventArgs e)
        {
            //恢复离开时的设备的播放状态
            var leaveDeviceCode = "";
            // Runs on every load. Blocks with a device uid are marked Normal and reopened one
            // after another, blocks without one are marked Stop, and all are logged.
            var items = GetAllPlayBlocks().ToArray();
            foreach (var item in items)
            {
                leaveDeviceCode += $"设备码：【{item.PlayInfo?.uid}】id【{item.Id.ToString()}】  ";
                if (item.PlayInfo != null && !string.IsNullOrWhiteSpace(item.PlayInfo.uid))
                {
                    item.VlcPlayerCtl?.InvokePlayerStateChanged(PlayerStateTypeEnum.Normal);
                    await item.OpenDevice(item.PlayInfo);
                }
                else
                {
                    item.VlcPlayerCtl?.InvokePlayerStateChanged(PlayerStateTypeEnum.Stop);
                }
            }

            LogHelper.WriteLog("恢复实时视频页面，记录正在播放的设备及索引：" + leaveDeviceCode, LogType.视频页面记录异常日志);

            // Only the first load plays the StoryboardEnter animation from the layer's resources.
            if (_hadLoad) return;
            _hadLoad = true;

            var storyboard = _multiVlcPlayersLayer?.Resources["StoryboardEnter"] as Storyboard;
            storyboard.Begin();
        }

        /// <summary>
        /// 视图容器卸载后
        /// </summary>
        private void _multiVlcPlayersPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            var leaveDeviceCode = "";
            var items = GetAllPlayBlocks().ToArray();
            foreach (var item in items)
            {
                leaveDeviceCode += $"设备码：【{item.PlayInfo?.uid}】id【{item.Id.ToString()}】  ";
                if (item.PlayInfo != null && !string.IsNullOrWhiteSpace(item.PlayInfo.uid))
                {
                    // Blocks with a uid are closed with CloseViewTemp(true); the next Loaded
                    // reopens any block whose PlayInfo still holds a uid.
                    item.CloseViewTemp(true);
                }
            }
            LogHelper.WriteLog("离开实时视频页面，记录正在播放的设备及索引：" + leaveDeviceCode, LogType.视频页面记录异常日志);
        }

        /// <summary>
        /// 更新分辨率
        /// </summary>
        /// <param name="fromMode"></param>
        /// <param name="toMode"></param>
        private async void UpdateResolution(int fromMode, int toMode)
        {
            try
            {
                //1.切换16宫格的时候都设置成BD分辨率
                if (toMode == 16)
                {
                    // The 16-block branch and the 9, 8, 6, 5 and 4-block branch do the same work.
                    // Each sets the default to BD and reopens, one at a time, every cached block
                    // whose PlayInfo resolution differs, including blocks outside the new mode.
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    var resolutionCode = (int)ResolutionTypeEnum.BD;
                    foreach (var item in VlcPlayerBlockItems.ToArray())
                    {
                        if (item.PlayInfo != null && (item.PlayInfo.resolution != resolutionCode))
                        {
                            item.PlayInfo.resolution = resolutionCode;
                            await item.OpenDevice(item.PlayInfo);
                        }
                    }
                }
                else if (toMode == 9 || toMode == 8 || toMode == 6 || toMode == 5 || toMode == 4)
                {
                    //2.切换时如果宫格数设置为4个以上 相等或者大于 则都设置成BD分辨率
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.BD;
                    var resolutionCode = (int)ResolutionTypeEnum.BD;
                    foreach (var item in VlcPlayerBlockItems.ToArray())
                    {
                        if (item.PlayInfo != null && (item.PlayInfo.resolution != resolutionCode))
                        {
                            item.PlayInfo.resolution = resolutionCode;
                            await item.OpenDevice(item.PlayInfo);
                        }
                    }
                }
                else
                {
                    //3.其余宫格数 设置成高清
                    VlcPlayerBlockItemVM.DefaultSettingResolution = ResolutionTypeEnum.HD;
                    // Other modes use HD. The loop looks up ids 0, 1, 2 and so on and returns at
                    // the first missing id, which also skips the selection step below. Every found
                    // block gets HD, but only ids below toMode are reopened: toMode 1 with blocks
                    // 0–3 cached updates all four and reopens block 0.
                    for (int i = 0; i < VlcPlayerBlockItems.Count; i++)
                    {
                        var item = VlcPlayerBlockItems.FirstOrDefault(p => p.Id == i);
                        if (item == null) return;

                        var resolutionCode = (int)ResolutionTypeEnum.HD;

                        if (item.PlayInfo != null && (item.PlayInfo.resolution != resolutionCode))
                        {
                            if ((item.PlayInfo.resolution != resolutionCode))
                            {
                                item.PlayInfo.resolution = resolutionCode;
                                if (i < toMode)
                                    await item.OpenDevice(item.PlayInfo);
                            }
                        }
                    }
                }

                // 选中ID处理
                if (MultiBlocksGridTool.SelectedId >= toMode)
                    MultiBlocksGridTool.InvokeSelectedItemChanged(Mode == 1 ? MultiBlocksGridTool.SelectedId : 0);
                else
                    MultiBlocksGridTool.InvokeSelectedItemChanged(MultiBlocksGridTool.SelectedId);
            }
            catch (Exception ex)
            {
                // Errors from reopening are logged with the multi-screen log type instead of
                // leaving the method.
                LogHelper.WriteLog("处理更新动态变化分辨率逻辑" + ex.Message + ex.StackTrace, LogType.多画面播放异常日志);
            }
        }

        private void CheckToHideTips()
        {
            // Sleeps the calling thread for 100 ms and then 2000 ms, since the loop runs once,
            // then hides the Esc tip through the application dispatcher. Called on the UI thread,
            // it would freeze the UI for about 2.1 seconds.
            System.Threading.Thread.Sleep(100);
            for (var i = 1; i > 0; i--)
                System.Threading.Thread.Sleep(2000);

            Application.Current.Dispatcher.Invoke(() =>
            {
                Current.SwitchEscTips(false);
            });
        }

        /// <summary>
        /// 设备树被清空
        /// </summary>
        private void DeviceMgr_DeviceTreeCleared()
        {
            // Iterates a copy of the static cache, skips blocks without a uid and closes the view
            // of each remaining one.
            var items = VlcPlayerBlockItems.ToArray();
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item?.PlayInfo?.uid)) continue;

                //停止所有设备的播放
                item.CloseView();
            }
        }
        #endregion

    }
}
