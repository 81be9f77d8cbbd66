using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Framework.Common
{
    public static class Utils
    {
        #region 数值
        /// <summary>
        /// Rounds to the nearest int, so a float product such as 0.07f * 100 gives 7, not 6.
        /// </summary>
        public static int GetInt(float value)
        {
            return Mathf.RoundToInt(value);
        }

        /// <summary>
        /// The value held within min..max.
        /// </summary>
        public static long Clamp(this long value, long min, long max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Also reads as values.Sum().
        /// </summary>
        public static long Sum(this List<long> values)
        {
            long sum = 0;
            for (int i = 0; i < values.Count; i++)
            {
                sum += values[i];
            }
            return sum;
        }
        #endregion

        #region 字符串
        /// <summary>
        /// The text of a string that arrives percent-encoded from a platform SDK, the escapes read
        /// as UTF-8. Null stays null.
        /// </summary>
        public static string GetUTF8(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return Uri.UnescapeDataString(value);
        }
        #endregion

        #region 设备信息
        /// <summary>
        /// The address of the first working network card other than loopback, as 12 hex digits;
        /// empty when there is none.
        /// </summary>
        public static string getMac()
        {
            try
            {
                NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return card != null ? card.GetPhysicalAddress().ToString() : string.Empty;
            }
            catch (Exception e)
            {
                Debug.LogWarning("getMac: " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// The phone's IMEI from Android's telephony service; empty on other platforms or when the
        /// device does not give it.
        /// </summary>
        public static string getImei()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return string.Empty;
            }
            try
            {
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject telephony = activity.Call<AndroidJavaObject>("getSystemService", "phone");
                    string imei = telephony.Call<string>("getDeviceId");
                    return imei ?? string.Empty;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("getImei: " + e.Message);
                return string.Empty;
            }
        }

        public static string getUUID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
        #endregion

        #region 商店
        /// <summary>
        /// The server lists only the goods whose stock has moved. The list is filled up with every
        /// other good of the exchange-shop table, each with its whole limit left, after the
        /// server's own entries.
        /// </summary>
        public static List<JsonData> FillGoodsList(List<JsonData> goodsList)
        {
            List<JsonData> list = new List<JsonData>(goodsList);
            Dictionary<int, ExcShopVO> shops = StaticHttpData.Instance.GetExcShopDict();
            if (shops == null)
            {
                return list;
            }
            HashSet<int> listed = new HashSet<int>(goodsList.Select(goods => (int)goods["id"]));
            foreach (ExcShopVO vo in shops.Values)
            {
                if (listed.Contains(vo.id))
                {
                    continue;
                }
                JsonData goods = new JsonData();
                goods["id"] = vo.id;
                goods["remainNum"] = vo.limit_num;
                list.Add(goods);
            }
            return list;
        }
        #endregion
    }
}
