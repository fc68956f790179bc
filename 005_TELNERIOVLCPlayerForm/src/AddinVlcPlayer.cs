/*
 * Finds add-ins that implement IVlcPlayerCtlAddin under the application's base directory, prints
 * each one to the console, and activates the first one in a separate add-in process with full
 * trust while the object is being constructed. Every player call is then forwarded to that add-in.
 * When none was found, VlcPlayer stays null: void calls do nothing, PlayUrl and the snapshot and
 * record calls return false, and GetVideoVolume returns -1.
 */
using AddinViews;
using System;
using System.AddIn.Hosting;
using DrareTra.Contracts;
using DrareTra.Enums;

namespace TELNERIO.VLCPlayerForm
{
    public class AddinVlcPlayer : IVlcPlayer
    {
        public IVlcPlayerCtlAddin VlcPlayer { get; private set; }

        public AddinVlcPlayer()
        {
            InitAddins();
        }

        public void InitAddins()
        {
            var appPath = AppDomain.CurrentDomain.BaseDirectory;
            // Update rebuilds the add-in store cache under appPath before FindAddIns searches the
            // same root, so add-ins placed there since the last run are found.
            AddInStore.Update(appPath);
            var ctlAddIns = AddInStore.FindAddIns(typeof(IVlcPlayerCtlAddin), appPath);
            Console.WriteLine($"当前共有{ ctlAddIns.Count }个插件可以选择。它们分别为：");
            int i = 1;
            foreach (var ctlAddIn in ctlAddIns)
            {
                Console.WriteLine($"[{i++}]名称：{ctlAddIn.Name}，描述：{ctlAddIn.Description}，版本：{ctlAddIn.Version}，发布者：{ctlAddIn.Publisher}");
            }
            //实例化插件挂载播放器
            if (ctlAddIns.Count < 1) return;
            // Only the first token is activated; when several add-ins are found, the others are
            // only listed.
            AddInToken ctlAddToken = ctlAddIns[0];
            AddInProcess ctlProcess = new AddInProcess();
            // The add-in lives in its own external process, which must be started before it is
            // passed to Activate.
            ctlProcess.Start();
            VlcPlayer = ctlAddToken.Activate<IVlcPlayerCtlAddin>(ctlProcess, AddInSecurityLevel.FullTrust);
        }

        private void VlcPlayer_StateChanged(PlayerStateTypeEnum obj)
        {
        }

        public string Url { get; private set; }

        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {

        }

        public int GetVideoVolume()
        {
            // With no add-in loaded there is no volume to read, so -1 is returned.
            return VlcPlayer?.GetVideoVolume() ?? -1;
        }

        public void Pause()
        {
            VlcPlayer?.Pause();
        }

        public bool PlayUrl(string url)
        {
            // Url is recorded before the call, so it holds the requested address even when no
            // add-in is loaded and false is returned.
            Url = url;
            return VlcPlayer?.PlayUrl(url) ?? false;
        }

        public void SetVideoVolume(int value)
        {
            VlcPlayer?.SetVideoVolume(value);
        }

        public void Stop()
        {
            Url = null;
            VlcPlayer?.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            VlcPlayer?.VideoSetAspectRatio(aRatio);
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return VlcPlayer?.VideoTakeSnapShot(path, name) ?? false;
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return VlcPlayer?.VideoToggleRecord(path, name) ?? false;
        }

        public void SetMute(bool isMute)
        {
            System.Diagnostics.Debugger.Break();
            throw new Exception("未实现");
        }

        public void setVideoTime(long time)
        {
        }

        public void Dispose()
        {
        }
    }
}
