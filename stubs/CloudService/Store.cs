// STAND-IN (part of the cloud service stand-in, see Program.cs): the store that the stand-in answers
// from, store.json beside CloudService.exe. What a request changes is written back to that file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudService
{
    public class Store
    {
        /// <summary>The client version that the update check offers.</summary>
        public ClientVersion client = new ClientVersion();
        /// <summary>The newest firmware of each camera type (cameraTypeName → version).</summary>
        public Dictionary<string, string> firmwares = new Dictionary<string, string>();
        public List<Device> devices = new List<Device>();
        public List<Recording> recordings = new List<Recording>();
        public List<Alarm> alarms = new List<Alarm>();

        [JsonIgnore] public string Path;

        public static Store Load(string pPath)
        {
            Store store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(pPath));
            store.Path = pPath;
            return store;
        }

        public void Save()
        {
            File.WriteAllText(Path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public Device Find(string pDeviceCode)
        {
            return devices.Find(d => d.deviceCode == pDeviceCode);
        }

        public string NewestFirmware(Device pDevice)
        {
            string version;
            return firmwares.TryGetValue(pDevice.cameraTypeName ?? "", out version) ? version : pDevice.firmware;
        }
    }

    public class ClientVersion
    {
        /// <summary>Compared with the code (windowAppVersionID) that the client sends.</summary>
        public int versionId;
        public string version;
        /// <summary>"1": the update is forced.</summary>
        public string forceFlag;
        public string remarks;
        /// <summary>The installer's file name in files/.</summary>
        public string package;
    }

    public class Device
    {
        /// <summary>Seconds a device stays offline after a reboot; seconds of download and of install in an upgrade.</summary>
        const int RebootSeconds = 30, UpgradeStepSeconds = 10;

        public string deviceCode;
        public string name;
        public string cameraTypeName;
        /// <summary>"1": a device of the signed device API (new protocol).</summary>
        public string isNewFwver;
        public int? sdkVersion;
        /// <summary>1 online, 2 offline, 3 asleep.</summary>
        public int lineState;
        public string firmware;
        public string equipAdmin;
        public string equipPass;
        public string hostPhoneId;
        public int cloudTag;
        public int trademark;
        public JObject featureSet = new JObject();
        /// <summary>The file in files/ that its live stream plays.</summary>
        public string liveFile;
        public DateTime? rebootUntil;
        public DateTime? upgradeStart;

        /// <summary>The line state now: offline while it reboots.</summary>
        [JsonIgnore]
        public int State
        {
            get { return rebootUntil > DateTime.Now ? 2 : lineState; }
        }

        public void Reboot()
        {
            rebootUntil = DateTime.Now.AddSeconds(RebootSeconds);
        }

        /// <summary>
        /// Upgrade progress: 0 none, 1 downloading, 2 installing, 5 done. When done the device runs
        /// the new firmware and reboots.
        /// </summary>
        public int Progress(string pNewVersion)
        {
            if (upgradeStart == null)
                return 0;
            double seconds = (DateTime.Now - upgradeStart.Value).TotalSeconds;
            if (seconds < UpgradeStepSeconds)
                return 1;
            if (seconds < 2 * UpgradeStepSeconds)
                return 2;
            firmware = pNewVersion;
            upgradeStart = null;
            Reboot();
            return 5;
        }
    }

    public class Recording
    {
        public string deviceCode;
        public string id;
        public string name;
        /// <summary>yyyyMMddHHmmss</summary>
        public string startTime;
        public string endTime;
        /// <summary>The file in files/ that it plays and downloads.</summary>
        public string file;
    }

    public class Alarm
    {
        public string deviceCode;
        public string id;
        public string title;
        /// <summary>yyyyMMddHHmmss</summary>
        public string alarmTime;
    }
}
