/*
 * Static relay that carries messages between the video grid and other views. Each method hands its
 * arguments to one public static delegate field, so the sender and the receiver share nothing but
 * these fields. A message carries a UserInfor, a pane index, a device code, an int status or a
 * boolean flag for full-screen and loaded states. Raising a message with no subscriber does
 * nothing. An exception thrown by a subscriber propagates back to the method that raised it.
 */
using System;
using DrareTra.UserInfors;

namespace DrareTra.Actions
{
    /// <summary>
    /// 1赶2转发消息
    /// </summary>
    public class SquaredAction
    {
        public static Action<UserInfor> RevUserMsgHandler;
        public static Action<UserInfor> RevUser2MoreHandler;
        public static Action<UserInfor> RevCloseCameraHandler;
        public static Action<int> SelectCameraBackMsgHandler;
        public static Action<bool> CameraReturnMsgHandler;
        public static Action<bool> NotifySquared1FullHandler;
        /// <summary>
        /// This is a separate delegate from RemoveDevicePlayHandler, so raising
        /// NoticeRemoveDevicePlay never reaches subscribers of RemoveDevicePlay, and the reverse
        /// also holds.
        /// </summary>
        public static Action<string> NoticeRemoveDevicePlayHandler;
        public static Action<bool> NotifyLeftListToInitHandler;
        public static Action<bool> Squared4LoadedNoticeHandler;
        /// <summary>
        /// Unlike the other fields, this one has no Handler suffix; OnFullSquaredStateHD raises it.
        /// </summary>
        public static Action<bool> FullSquaredStateHD;
        public static Action<bool> FullSquared4LoadedHandler;
        public static Action<string> RemoveDevicePlayHandler;
        public static Action<string, int> NotifyPlayingStatusHandler;
        public static Action<UserInfor, int, bool, bool> UserToMultiPlayHandler;

        /// <summary>
        /// The send method invokes the Rev-prefixed field, so receivers attach to RevUserMsgHandler
        /// to get what SendUserMsg sends.
        /// </summary>
        public static void SendUserMsg(UserInfor user)
        {
            RevUserMsgHandler?.Invoke(user);
        }

        public static void SendUser2More(UserInfor user)
        {
            RevUser2MoreHandler?.Invoke(user);
        }

        public static void CloseCamera(UserInfor user)
        {
            RevCloseCameraHandler?.Invoke(user);
        }

        public static void SelectCameraBackMsg(int pIndex)
        {
            SelectCameraBackMsgHandler?.Invoke(pIndex);
        }

        public static void CameraReturnMsg(bool r)
        {
            CameraReturnMsgHandler?.Invoke(r);
        }

        public static void NotifySquared1Full(bool r)
        {
            NotifySquared1FullHandler?.Invoke(r);
        }

        public static void NoticeRemoveDevicePlay(string deviceCode)
        {
            NoticeRemoveDevicePlayHandler?.Invoke(deviceCode);
        }

        public static void NotifyLeftListToInit(bool r)
        {
            NotifyLeftListToInitHandler?.Invoke(r);
        }

        public static void Squared4LoadedNotice(bool r)
        {
            Squared4LoadedNoticeHandler?.Invoke(r);
        }

        /// <summary>
        /// 全屏切换消息
        /// </summary>
        /// <param name="pIsFullSquared"></param>
        public static void OnFullSquaredStateHD(bool pIsFullSquared)
        {
            FullSquaredStateHD?.Invoke(pIsFullSquared);
        }

        public static void FullSquared4Loaded(bool pIsFullSquared)
        {
            FullSquared4LoadedHandler?.Invoke(pIsFullSquared);
        }

        public static void RemoveDevicePlay(string id)
        {
            RemoveDevicePlayHandler?.Invoke(id);
        }

        /// <summary>
        /// The status goes out as a plain int with no range check.
        /// </summary>
        public static void NotifyPlayingStatus(string deviceCode, int status)
        {
            NotifyPlayingStatusHandler?.Invoke(deviceCode, status);
        }

        /// <summary>
        /// 新版播放处理
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="frame">帧数</param>
        /// <param name="isSetResolution">是否设置分辨率</param>
        /// <param name="isFirstOpen">是否首次打开</param>
        public static void UserToMultiPlay(UserInfor user, int frame, bool isSetResolution = false,bool isFirstOpen = false)
        {
            // Subscribers always get all four values, so a two-argument call delivers
            // isSetResolution and isFirstOpen as false.
            UserToMultiPlayHandler?.Invoke(user, frame, isSetResolution, isFirstOpen);
        }
    }
}
