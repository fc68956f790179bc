/*
 * Implements the add-in view interface on the host side of a System.AddIn pipeline by wrapping the
 * contract received from the add-in. Every call is passed straight through to that contract, and
 * return values come back unchanged. GetUI is the one exception: it also converts the returned UI
 * contract into a WPF element.
 */
using System.AddIn.Pipeline;

namespace HostSideAdapters
{
    [HostAdapter]
    public class VlcPlayerCtlHostAdapter : AddinViews.IVlcPlayerCtlAddin
    {
        IContracts.IVlcPlayerCtlContract _contract;
        /// <summary>
        /// The handle takes a lifetime token on the contract, which keeps the add-in side alive
        /// while this adapter is reachable. It releases the token when the adapter is disposed or
        /// finalized.
        /// </summary>
        ContractHandle _tokenHandle;

        public VlcPlayerCtlHostAdapter(IContracts.IVlcPlayerCtlContract contract)
        {
            _contract = contract;
            _tokenHandle = new ContractHandle(contract);
        }

        public void Invoke(DrareTra.Contracts.PlayerBlockCmdModel cmd)
        {
            _contract.Invoke(cmd);
        }

        public System.Windows.FrameworkElement GetUI(int id)
        {
            // The add-in's UI comes back as a contract. ContractToViewAdapter turns it into a
            // FrameworkElement that the host can place in its own visual tree.
            return FrameworkElementAdapters.ContractToViewAdapter(_contract.GetUI(id));
        }

        public DrareTra.Contracts.PlayerBlockStatusModel GetStatus()
        {
            return _contract.GetStatus();
        }

        public bool PlayUrl(string url)
        {
            return _contract.PlayUrl(url);
        }

        public void Pause()
        {
            _contract.Pause();
        }

        public void Stop()
        {
            _contract.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _contract.VideoSetAspectRatio(aRatio);
        }

        public void SetVideoVolume(int value)
        {
            _contract.SetVideoVolume(value);
        }

        public int GetVideoVolume()
        {
            return _contract.GetVideoVolume();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return _contract.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _contract.VideoToggleRecord(path, name);
        }

        public void SetMute(bool isMute)
        {
            _contract.SetMute(isMute);
        }

        public void setVideoTime(long time)
        {
            _contract.setVideoTime(time);
        }
    }
}
