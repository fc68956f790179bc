using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Threading;
using System.Windows.Threading;
using AddinViews;
using DrareTra.Contracts;

namespace AddInSideAdapters
{
    /// <summary>
    /// The add-in-side adapter the System.AddIn pipeline discovers: it turns the add-in's view into
    /// the contract the host-side adapter calls across the process boundary.
    /// </summary>
    [AddInAdapter]
    public class VlcPlayerCtlAddinAdapter : ContractBase, IContracts.IVlcPlayerCtlContract
    {
        IVlcPlayerCtlAddin _view;
        Dispatcher _uiDispatcher;

        public VlcPlayerCtlAddinAdapter(IVlcPlayerCtlAddin view)
        {
            _view = view;
        }

        public void Invoke(PlayerBlockCmdModel cmd)
        {
            _view.Invoke(cmd);
        }

        /// <summary>
        /// Host calls arrive on remoting threads, so the control is created and handed over on a UI
        /// thread of this add-in's own, whose dispatcher keeps running for the control's lifetime.
        /// </summary>
        public INativeHandleContract GetUI(int id)
        {
            if (_uiDispatcher == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    _uiDispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            return _uiDispatcher.Invoke(() => FrameworkElementAdapters.ViewToContractAdapter(_view.GetUI(id)));
        }

        public PlayerBlockStatusModel GetStatus()
        {
            return _view.GetStatus();
        }

        public bool PlayUrl(string url)
        {
            return _view.PlayUrl(url);
        }

        public void Pause()
        {
            _view.Pause();
        }

        public void Stop()
        {
            _view.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _view.VideoSetAspectRatio(aRatio);
        }

        public void SetVideoVolume(int value)
        {
            _view.SetVideoVolume(value);
        }

        public int GetVideoVolume()
        {
            return _view.GetVideoVolume();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return _view.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _view.VideoToggleRecord(path, name);
        }

        public void SetMute(bool isMute)
        {
            _view.SetMute(isMute);
        }

        public void setVideoTime(long time)
        {
            _view.setVideoTime(time);
        }
    }
}
