/*
 * Serializable models that carry commands and status for one player pane. PlayerBlockCmdModel
 * pairs a command type with a boolean value. PlayerBlockStatusModel groups a pane id, double-click
 * and selection flags, mouse state, play state and a list of trigger objects. Each flag is a
 * BoolWithStamp, which pairs a value with a long time stamp, and MouseParameters also keeps its
 * own time stamp.
 */
using System;
using System.Collections.Generic;
using DrareTra.Enums;

namespace DrareTra.Contracts
{
    /// <summary>
    /// 控制播放器条目命令
    /// </summary>
    [Serializable]
    public class PlayerBlockCmdModel
    {
        //命令类型
        public PlayerBlockCmdEnum CmdType { get; set; }
        //对应的值
        public bool Value { get; set; }
    }


    /// <summary>
    /// 条目控制播放模型
    /// </summary>
    [Serializable]
    public class PlayerBlockStatusModel
    {
        public int Id { get; set; }
        //双击
        public BoolWithStamp IsDoubleClick { get; set; } = new BoolWithStamp();
        //选中
        public BoolWithStamp IsSelected { get; set; } = new BoolWithStamp() { Value = false };
        //鼠标活动 
        public MouseParameters MouseParameters { get; set; } = new MouseParameters();
        //播放状态更新
        public PlayerStateTypeEnum PlayState { get; set; }
        /// <summary>
        /// No initializer is given, unlike the other reference properties, so this list is null
        /// until something assigns it.
        /// </summary>
        public List<object> TriggerObjList { get; set; }
    }

    /// <summary>
    /// 布尔型值与时间戳
    /// </summary>
    [Serializable]
    public class BoolWithStamp
    {
        public bool Value { get; set; }

        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// 鼠标参数
    /// </summary>
    [Serializable]
    public class MouseParameters
    {
        //鼠标键
        public MouseButtonEnum MouseButton { get; set; }

        //鼠标动作
        public MouseActionEnum MouseAction { get; set; }

        //鼠标事件毫秒时间戳
        public long TimeStamp { get; set; }
    }
}
