using System.AddIn.Pipeline;
using System.Windows;
using DrareTra.Contracts;

namespace AddinViews
{
    /// <summary>
    /// The player add-in as both sides see it: the add-in implements it, and the host gets it back
    /// from activation, so this one assembly serves as add-in view and host view.
    /// </summary>
    [AddInBase]
    public interface IVlcPlayerCtlAddin
    {
        void Invoke(PlayerBlockCmdModel cmd);

        FrameworkElement GetUI(int id);

        PlayerBlockStatusModel GetStatus();

        bool PlayUrl(string url);

        void Pause();

        void Stop();

        void VideoSetAspectRatio(string aRatio);

        void SetVideoVolume(int value);

        int GetVideoVolume();

        bool VideoTakeSnapShot(string path, string name);

        bool VideoToggleRecord(string path, string name);

        void SetMute(bool isMute);

        void setVideoTime(long time);
    }
}
