using System.AddIn.Contract;
using System.AddIn.Pipeline;
using DrareTra.Contracts;

namespace IContracts
{
    /// <summary>
    /// The contract between the host and the player add-in: the same calls as the view, but the UI
    /// crosses the process boundary as a native handle, and the status and command models as their
    /// serialisable DrareTra types.
    /// </summary>
    [AddInContract]
    public interface IVlcPlayerCtlContract : IContract
    {
        void Invoke(PlayerBlockCmdModel cmd);

        INativeHandleContract GetUI(int id);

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
