// Stand-in for the ShareSDK share service: sharing goes nowhere; the share menu reports the result the host picked.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo, TencentWeibo, SMS, QZone, WeChat, WeChatMoments, WeChatFavorites, QQ, Facebook, Twitter, GooglePlus,
        Renren, Kaixin, Mail, Print, Copy, DouBan, Evernote, LinkedIn, Pinterest, Pocket, Instapaper, YouDaoNote,
        SohuKan, Flickr, Tumblr, Dropbox, Instagram, VKontakte
    }

    public enum ResponseState { Success, Fail, Cancel }

    public enum MenuArrowDirection { Up, Down, Left, Right }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public class ShareSDK : MonoBehaviour
    {
        // Host: what the user does in the share menu. Fail reports HostError (error_code / error_msg).
        public static ResponseState HostResult = ResponseState.Success;
        public static Hashtable HostError;
        // Host: the platform picked in the menu; null picks the first one offered.
        public static PlatformType? HostPlatform;
        // Seen by the host: what the code last asked to share, and the app key it opened with.
        public static Hashtable LastContent;
        public static PlatformType[] LastPlatforms;
        public static string AppKey;

        static ShareSDK() { Host.OnReset += ResetAll; }

        public static void setCallbackObjectName(string name) { }
        public static void open(string appKey) { AppKey = appKey; }
        public static void setPlatformConfig(PlatformType type, Hashtable config) { }

        public static void showShareMenu(PlatformType[] platforms, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
        {
            LastContent = content;
            LastPlatforms = platforms;
            if (resultHandler == null) return;
            PlatformType type = HostPlatform ?? (platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.SinaWeibo);
            Hashtable info = HostResult == ResponseState.Success ? new Hashtable(content) : null;
            Hashtable error = HostResult == ResponseState.Fail ? (HostError ?? new Hashtable { { "error_code", -1 }, { "error_msg", "share failed" } }) : null;
            resultHandler(HostResult, type, info, error, true);
        }

        // Tests (and Host.Reset): back to a successful share with no record.
        public static void ResetAll()
        {
            HostResult = ResponseState.Success;
            HostError = null; HostPlatform = null; LastContent = null; LastPlatforms = null; AppKey = null;
        }
    }
}
