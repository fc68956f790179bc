// STAND-IN (part of the cloud service stand-in, see Program.cs): one line per request that IxmeFen
// sends, from its message's _URL (or, for sdk/gateway, its SDK method) to the handler that answers
// it from the store. A handler returns the reply's fields (code 0 unless it sets one) or throws a
// Fail; the messages are in 006_IxmeFen/src/Net.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CloudService
{
    public static class Routes
    {
        static Store Store => Program.Store;

        public static readonly Dictionary<string, Func<Req, object>> Table = new Dictionary<string, Func<Req, object>>
        {
            // LoginMessages.cs
            ["pc/loginEncode"] = r => new { redirectUrl = r.Base + "login?returnUrl=" + Uri.EscapeDataString(r["returnUrl"]) },
            ["pc/login"] = Login,
            ["pc/setPcAccount"] = r => null,
            ["app/judgeOnline"] = JudgeOnline,
            ["log/pubPcMsg"] = r => { File.AppendAllText(Program.Beside("analytics.log"), DateTime.Now.ToString("s") + "\t" + r.Text + "\n"); return null; },
            // LiveMessages.cs: code 20004 is a device that isn't online
            ["pc/logout"] = r => null,
            ["device/mediaUrl"] = r => { Device d = r.Device(); if (d.State != 1) throw new Fail(20004, "设备不在线"); return new { url = r.FileUrl(d.liveFile) }; },
            // DeviceMessages.cs
            ["device/list"] = r => new { data = Store.devices.Select(d => DeviceData(r, d)) },
            ["device/state"] = DeviceState,
            ["device/packageList"] = r => { Device d = r.Device(); return new { data = new { d.deviceCode, d.cloudTag } }; },
            ["device/names"] = r => new { data = Devices(r["devCodeList"]).Select(d => new { d.deviceCode, deviceName = d.name }) },
            ["device/abilitySwitch"] = AbilitySwitch,
            ["device/updateAbilitySwitch"] = r => { Device d = r.Device(); if (r["featureJson"] != "") d.featureSet.Merge(JObject.Parse(r["featureJson"])); return Save(); },
            // SettingMessages.cs
            ["device/checkNewFirmware"] = r => { Device d = r.Device(); return new { currentVersion = d.firmware, newVersion = Store.NewestFirmware(d), hasNewVersion = Store.NewestFirmware(d) != d.firmware }; },
            ["device/checkSchedule"] = r => { Device d = r.Device(); int progress = d.Progress(Store.NewestFirmware(d)); Save(); return new { progress }; },
            ["device/reboot"] = r => Reboot(r.Device()),
            ["device/reqForUpgrade"] = ReqForUpgrade,
            ["device/changeDeviceName"] = r => { r.Device().name = r["newDeviceName"]; return Save(); },
            ["device/unbind"] = r => { Store.devices.Remove(r.Device()); return Save(); },
            ["log/uploadFile"] = UploadFile,
            // VideoCloudMessages.cs: a day's recordings and alarms (date yyyyMMdd), a recording's address
            ["video/cloudList"] = r => new { data = Recordings(r).Where(v => v.startTime.StartsWith(r["date"])).Select(v => new { v.id, v.name, v.startTime, v.endTime, size = new FileInfo(Program.Beside("files", v.file)).Length }).ToList() },
            ["video/cloudUrl"] = r => new { url = r.FileUrl((Recordings(r).FirstOrDefault(v => v.id == r["id"]) ?? throw new Fail(1, "录像不存在：" + r["id"])).file) },
            ["message/alarmList"] = r => { string code = r.Device().deviceCode; return new { data = Store.alarms.Where(a => a.deviceCode == code && a.alarmTime.StartsWith(r["date"])).ToList() }; },
            // sdk/gateway by method: SdkMessages.cs, SettingMessages.cs
            ["e.getDeviceList"] = r => new { data = Store.devices.Select(d => new { d.deviceCode, cameraNickName = d.name, d.isNewFwver, d.sdkVersion }) },
            ["batchGetDeviceStatus"] = r => new { data = Devices(r["uids"]).Select(d => new { uid = d.deviceCode, status = d.State.ToString() }) },
            ["DeviceStatus"] = r => new { Data = Devices(r["dids"]).Select(d => new { Did = d.deviceCode, Status = d.State.ToString() }) },
            ["e.queryDeviceListFirmwareInfo"] = r => new { data = Devices(r["uids"]).Select(FirmwareInfo) },
            ["e.checkNewFirmware"] = r => FirmwareInfo(r.Device("uid")),
            ["ZJ.RebootDevice"] = r => Reboot(r.Device("uid")),
        };

        static object Save()
        {
            Store.Save();
            return null;
        }

        /// <summary>The devices of a comma-separated list that the store has; all of them for an empty list.</summary>
        static IEnumerable<Device> Devices(string pCodes)
        {
            return pCodes == "" ? Store.devices : pCodes.Split(',').Select(Store.Find).Where(d => d != null);
        }

        static IEnumerable<Recording> Recordings(Req r)
        {
            string code = r.Device().deviceCode;
            return Store.recordings.Where(v => v.deviceCode == code);
        }

        /// <summary>A device of the business list (NetDataDevice); its camera server is this service.</summary>
        static object DeviceData(Req r, Device d)
        {
            return new { d.deviceCode, cameraServerUrl = r.Http.Url.Authority, d.equipAdmin, d.equipPass, cameraNickName = d.name, d.cameraTypeName, d.hostPhoneId, d.isNewFwver, d.sdkVersion, d.trademark };
        }

        static object FirmwareInfo(Device d)
        {
            string newest = Store.NewestFirmware(d);
            return new { uid = d.deviceCode, currentVersion = d.firmware, newVersion = newest, hasNewVersion = newest != d.firmware ? "1" : "0" };
        }

        /// <summary>S_Login: the login that the login page took under paras, once, gives a new token.</summary>
        static object Login(Req r)
        {
            string[] login;
            if (!Program.Logins.TryGetValue(r["paras"], out login))
                throw new Fail(1, "登录已失效，请重新登录");
            Program.Logins.Remove(r["paras"]);
            return new { loginMode = "0", accessToken = Guid.NewGuid().ToString("N"), mobileName = login[0], openId = login[0], isSaveName = login[1], saveNameType = "0" };
        }

        /// <summary>S_JudgeOnline: code 1 and the package when the store's version is above the client's code, else 2.</summary>
        static object JudgeOnline(Req r)
        {
            int clientId;
            int.TryParse(r["code"], out clientId);
            ClientVersion c = Store.client;
            if (c.versionId <= clientId)
                return new { code = 2, msg = "已是最新版本" };
            string package = Program.Beside("files", c.package ?? "");
            string md5 = "";
            if (File.Exists(package))
                using (MD5 hash = MD5.Create())
                    md5 = string.Concat(hash.ComputeHash(File.ReadAllBytes(package)).Select(b => b.ToString("x2")));
            return new { code = 1, msg = "发现新版本", c.version, forceFlage = c.forceFlag, c.remarks, url = r.FileUrl(c.package), md5 };
        }

        /// <summary>S_DeviceState, asked of the device's camera server (this service) by bean.ddns.</summary>
        static object DeviceState(Req r)
        {
            Device d = r.Device("bean.ddns");
            Uri self = r.Http.Url;
            return new { device = new { status = d.State, ddnsname = d.deviceCode, deviceTypeId = 1, factoryTypeId = 1, ip = self.Host, linkTypeId = 1, password = d.equipPass, port = self.Port, rtmpPort = self.Port, username = d.equipAdmin, webPort = self.Port } };
        }

        /// <summary>S_GetDeviceAbilitySwitch: the asked features (a list such as "['imageInversionFlag']"), or all.</summary>
        static object AbilitySwitch(Req r)
        {
            Device d = r.Device();
            if (r["featureSet"] == "")
                return new { d.featureSet };
            HashSet<string> asked = new HashSet<string>(JArray.Parse(r["featureSet"]).Select(n => n.ToString()));
            return new { featureSet = new JObject(d.featureSet.Properties().Where(p => asked.Contains(p.Name))) };
        }

        static object Reboot(Device d)
        {
            if (d.State != 1)
                throw new Fail(1, "设备不在线");
            d.Reboot();
            return Save();
        }

        static object ReqForUpgrade(Req r)
        {
            Device d = r.Device();
            if (Store.NewestFirmware(d) == d.firmware)
                throw new Fail(1, "已是最新固件");
            if (d.State != 1)
                throw new Fail(1, "设备不在线");
            d.upgradeStart = DateTime.Now;
            return Save();
        }

        /// <summary>S_UploadFile: the multipart form's file part is kept in uploads/.</summary>
        static object UploadFile(Req r)
        {
            Match boundary = Regex.Match(r.Http.ContentType ?? "", "boundary=\"?([^\";]+)");
            string text = Encoding.GetEncoding(28591).GetString(r.Body);   // one char per byte
            int head = text.IndexOf("\r\n\r\n");
            int end = boundary.Success && head > 0 ? text.IndexOf("\r\n--" + boundary.Groups[1].Value, head) : -1;
            if (end < 0)
                throw new Fail(1, "没有上传文件");
            string name = Regex.Match(text.Substring(0, head), "filename=\"?([^\";\r\n]+)").Groups[1].Value;
            Directory.CreateDirectory(Program.Beside("uploads"));
            File.WriteAllBytes(Program.Beside("uploads", DateTime.Now.ToString("yyyyMMddHHmmss_") + Path.GetFileName(name)), r.Body.Skip(head + 4).Take(end - head - 4).ToArray());
            return null;
        }
    }
}
