/*
 * Wraps a network device record with a cached online state and cloud index. It maps the record to
 * a UserInfor, builds an online-state GET request against the device's camera server, and posts a
 * request for its recording segments. It also fills its own public fields from any object by
 * matching field names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DrareTra.UserInfors;
using DrareTra.Net;
using IxmeFen.Net;

namespace IxmeFen.Device
{
    [Serializable]
    public class DeviceItem : NetDataDevice
    {
        /// <summary> 设备在线状态, 0：离线， 1：在线 ，其他：未知 </summary>
        public int lineState = -1;

        /// <summary>
        /// 云平台序号
        /// </summary>
        public int cloudTag;
        public NetDataFeatureSet featureSet;

        public UserInfor ToUserInfor()
        {
            UserInfor lUserInfor = new UserInfor();
            // The default -1, and any value other than 1 or 0, is shown as unknown.
            if (lineState == 1)
                lUserInfor.onlineStatus = "在线";
            else if(lineState== 0)
                lUserInfor.onlineStatus = "离线";
            else
                lUserInfor.onlineStatus = "未知";

            lUserInfor.ddns = cameraServerUrl;
            lUserInfor.uid = deviceCode;
            lUserInfor.userName = equipAdmin;
            lUserInfor.password = equipPass;

            return lUserInfor;
        }

        /// <summary>
        /// 更新视频设备的在线状态
        /// </summary>
        public void RefreshLineState()
        {
            // Both values are needed: deviceCode goes into the query and cameraServerUrl into the
            // base address.
            if (string.IsNullOrEmpty(deviceCode) || string.IsNullOrEmpty(cameraServerUrl))
                return;

            string lUrl = cameraServerUrl;

            if (!lUrl.StartsWith("http://") && !lUrl.StartsWith("https://"))
                lUrl = "http://" + lUrl;
            if (!lUrl.EndsWith("/"))
                lUrl += "/";

            string lUrlPath = lUrl + S_DeviceState._URL;
            Dictionary<string, string> lUrlParam = new Dictionary<string, string>();
            lUrlParam.Add("bean.ddns", deviceCode);
            lUrlParam.Add("bean.userId", "2");
            lUrlParam.Add("oper", "1");

            // No response is read here; the request is only tagged with S_DeviceState._ID.
            HttpMgr.SendGetNormal(S_DeviceState._ID, lUrlPath, lUrlParam);
        }

        /// <summary>
        /// 更新设备录像片段缓存数据
        /// </summary>
        public void RefreshPackage()
        {
            if (string.IsNullOrEmpty(deviceCode))
                return;
            Dictionary<string, string> lUrlParam = new Dictionary<string, string>();
            lUrlParam.Add("deviceCode", deviceCode);
            HttpMgr.SendPost(S_PackageList._ID, S_PackageList._URL, lUrlParam);
        }

        /// <summary>
        /// 复制相同名称的属性值
        /// </summary>
        public void CopyFieldValue(object pDeviceData)
        {
            if (pDeviceData == null)
                return;

            Type lSrc = this.GetType();
            Type lDest = pDeviceData.GetType();

            FieldInfo lFiDest = null;
            // GetFields returns public fields only, and each one is matched by name against this
            // type's public fields.
            FieldInfo[] lBufFieldData = lDest.GetFields();
            for (int i = 0; i < lBufFieldData.Length; ++i)
            {
                lFiDest = lSrc.GetField(lBufFieldData[i].Name);
                if (null != lFiDest)
                {
                    object lValue = lBufFieldData[i].GetValue(pDeviceData);
                    try {
                        lFiDest.SetValue(this, lValue);
                    }
                    catch {
                        // This runs when the direct assignment throws, such as on a type mismatch.
                        // If the Int32 conversion or its assignment also throws, the exception
                        // leaves the loop and later fields stay uncopied.
                        int lVal = Convert.ToInt32(lValue);
                        lFiDest.SetValue(this,lVal);
                    }
                }
            }
        }
    }
}
