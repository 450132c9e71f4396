using UnityEngine;

namespace RalmeVan
{
    /// <summary>
    /// 设备唯一标识
    /// </summary>
    public class DeviceID
    {
        /// <summary>
        /// 本机的唯一id，每次启动都相同
        /// </summary>
        /// <returns></returns>
        public static string Get()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
