/*
 * Contract for a video player drawn into a native window handle. InitVLCPlayer takes that handle,
 * an id, a callback for state changes and a callback for trigger objects. The other members play,
 * pause and stop the stream, set the volume, mute, time and aspect ratio, and take snapshots or
 * toggle recording.
 */
using System;
using DrareTra.Enums;

namespace DrareTra.Contracts
{
    public interface IVlcPlayer
    {
        string Url { get; }
        void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, Object> callBackTriggerObj);
        bool PlayUrl(string url);
        void Pause();
        void Stop();
        void VideoSetAspectRatio(string aRatio);
        void SetVideoVolume(int value);
        int GetVideoVolume();
        void SetMute(bool isMute);
        bool VideoTakeSnapShot(string path, string name);
        bool VideoToggleRecord(string path, string name);
        void Dispose();
        void setVideoTime(Int64 time);
    }
}
