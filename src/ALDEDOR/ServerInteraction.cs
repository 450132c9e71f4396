/*
 * Wraps the app's account, device and configuration HTTP calls as static methods. Each builds a
 * string form, passes it through AddMd5 and posts it with AsyncHttp.Request. The reply reaches a
 * caller's callback as text, or as the whole AsyncHttp object in GetConfig's case. All calls share
 * one static cookie collection: Login, GetCode and GetIsShare replace it from the response, every
 * call but Login sends it, and LogOut clears it. SerializeCookieCollection and
 * DeserializeCookieCollection save it to PlayerPrefs under HTTPCookie and restore it, so a session
 * can outlive a restart if the caller restores it before the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using ALDEDOR;

//服务器交互模块

namespace ALDEDOR
{
    public class ServerInteraction
    {
        /// <summary>
        /// Session cookies shared by every request. Null until Login, GetCode, GetIsShare or
        /// DeserializeCookieCollection fills it, and set back to null by LogOut; the callbacks that
        /// assign it run when a response is handled, so its value depends on which replies have
        /// already arrived.
        /// </summary>
        static CookieCollection cookies = null;

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="url"></param>
        /// <param name="zhanghao"></param>
        /// <param name="pw"></param>
        /// <param name="cb"></param>
        public static void Login(string url, string zhanghao, string pw, Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("identify", zhanghao);
            data.Add("password", pw);
            AddMd5(data);
            // Login passes null instead of the stored cookies, so no earlier session cookie is
            // sent with the sign-in; the cookies of this response then become the shared session.
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, null, 10000, null,
                (htp) =>
                {
                    string text = htp.Text;
                    if (htp.httpRes != null)
                    {
                        // Replaced only when a response object exists; if httpRes is null the
                        // previous cookies stay. Nothing is written to PlayerPrefs here, so
                        // SerializeCookieCollection must be called for the new session to survive
                        // a restart.
                        cookies = htp.httpRes.Cookies;
                    }

                    // The raw response text goes to cb unchanged, so success or failure has to be
                    // read from that text by the caller.
                    cb?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// Posts the logout form with the current cookies and, without waiting for the reply,
        /// forgets the session both in memory and in PlayerPrefs.
        /// </summary>
        public static void LogOut(string url, Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    cb?.Invoke(text);
                }, true);
            //logout表明清除Cookie，防止串登陆
            cookies = null;
            // The collection object was already passed to Request above, so nulling the field only
            // affects later calls. The empty PlayerPrefs entry means a later
            // DeserializeCookieCollection restores nothing.
            PlayerPrefs.SetString("HTTPCookie", string.Empty);
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="url"></param>
        /// <param name="nickname"></param>
        /// <param name="zhanghao"></param>
        /// <param name="pw"></param>
        /// <param name="code"></param>
        /// <param name="cb"></param>
        public static void Reg(string url, string nickname, string zhanghao, string pw, string code, Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("nickname", nickname);
            data.Add("identify", zhanghao);
            data.Add("password", pw);
            data.Add("valicode", code);
            AddMd5(data);
            // Sends the current cookies, so if GetCode ran first, the cookies stored from its
            // reply go back with the nickname, account, password and verification code.
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000, null,
                (htp) =>
                {
                    string text = htp.Text;
                    cb?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 激活码上传服务器认证
        /// </summary>
        /// <param name="url"></param>
        /// <param name="code"></param>
        /// <param name="DID"></param>
        /// <param name="cb"></param>
        public static void ActiveDevice(string url, string code, string DID, Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Parameters travel in the address instead of a form and are concatenated as given,
            // and the form argument is null. For code A1 and DID D9 the address becomes
            // url?r=ajax/active&code=A1&machine_id=D9.
            AsyncHttp httpHandle =
                AsyncHttp.Request(
                    url + "?r=ajax/active&code=" + code + "&machine_id=" + DID,
                    AsyncHttp.eRequestType.POST,
                    null, null, cookies, 10000, null,
                    (htp) =>
                    {
                        string text = htp.Text;
                        cb?.Invoke(text);
                    }, true);
        }
        /// <summary>
        /// 检查设备在线状态
        /// </summary>
        /// <param name="url"></param>
        /// <param name="cb"></param>
        public static void CheckRemote(string url, Action<string, bool> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddMd5(data);
            // Besides the text, the callback also gets AsyncHttp's HasError flag, so the caller
            // sees the error state as well as the reply.
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,null,
                (htp) =>
                {
                    string text = htp.Text;
                    cb?.Invoke(text,htp.HasError);
                }, true);
        }
        /// <summary>
        /// 推送信息接口
        /// </summary>
        /// <param name="url"></param>
        /// <param name="outPInfo"></param>
        public static void GetPushInfo(string url, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000, null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }
        /// <summary>
        /// 版本更新服务
        /// </summary>
        /// <param name="subUrl"></param>
        /// <param name="outPInfo"></param>
        public static void GetVersionInfo(string subUrl,Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddMd5(data);
            // Picks the path segment by platform: Android players get /android, iPhone players
            // /ios, and any other platform, the editor included, falls back to /android. For
            // subUrl .../version on iOS the post goes to .../version/ios.
            if (Application.platform == RuntimePlatform.Android)
                subUrl = subUrl+"/android";
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                subUrl = subUrl + "/ios";
            else
                subUrl = subUrl + "/android";

            AsyncHttp httpHandle = AsyncHttp.Request(subUrl, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 绑定手机号0
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="accode"></param>
        /// <param name="outPInfo"></param>
        public static void BindingToID(string url, string id, string accode, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // The phone number arrives as id and the code as accode; both are posted with the
            // stored cookies.
            data.Add("phone", id);
            data.Add("accode", accode);

            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 重设密码
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="pw"></param>
        /// <param name="outPInfo"></param>
        public static void ResetPW(string url, string id, string pw, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // The id parameter is sent under valicode, not as an account identifier, so callers
            // must pass the verification code here.
            data.Add("valicode", id);
            data.Add("password", pw);
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }
        /// <summary>
        /// 忘记密码
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="pw"></param>
        /// <param name="code"></param>
        /// <param name="outPInfo"></param>
        public static void ForgetPW(string url, string id, string pw, string code, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Unlike ResetPW, this names the account under identify and carries the verification
            // code separately under valicode.
            data.Add("identify", id);
            data.Add("password", pw);
            data.Add("valicode", code);
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 获得短信验证码2
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="outPInfo"></param>
        public static void GetCode(string url, string id, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("identify", id);
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    // Like Login, adopts the response cookies whenever a response object exists,
                    // so later calls such as Reg or ForgetPW present the cookies from this reply.
                    if (htp.httpRes != null)
                    {
                        cookies = htp.httpRes.Cookies;
                    }

                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 检测昵称是否被占用3
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="outPInfo"></param>
        public static void GetIsShare(string url, string id, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("nickname", id);
            AddMd5(data);

            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    // This nickname check also replaces the shared cookies whenever a response
                    // object exists, so any collection held before, including one from Login, is
                    // swapped for this reply's.
                    if (htp.httpRes != null)
                    {
                        cookies = htp.httpRes.Cookies;
                    }

                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// 获取全部配置数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="outPInfo"></param>
        public static void GetConfig(string url, Action<AsyncHttp> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    // Hands the caller the whole AsyncHttp object instead of its Text, so the
                    // caller decides how to read the response.
                    outPInfo?.Invoke(htp);
                }, true);
        }

        /// <summary>
        /// 取激活设备列表7
        /// </summary>
        /// <param name="url"></param>
        /// <param name="DID"></param>
        /// <param name="outPInfo"></param>
        public static void GetJihuoList(string url, string DID, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // r and machine_id go into the address through AsyncHttp.CreateGetStr rather than into
            // a form; the body is null and no AddMd5 call is made for this request.
            data.Add("r", "ajax/active_state");
            data.Add("machine_id", DID);

            string tempstr = AsyncHttp.CreateGetStr(data);

            AsyncHttp httpHandle =
                AsyncHttp.Request(url + tempstr, AsyncHttp.eRequestType.POST, null, null, cookies, 10000, null,
                    (htp) =>
                    {
                        string text = htp.Text;
                        outPInfo?.Invoke(text);
                    }, true);
        }

        /// <summary>
        /// 更改服务器账户名称
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="newName"></param>
        /// <param name="outPInfo"></param>
        public static void ModifyUserName(string url, string id, string newName, Action<string> outPInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("userid", id);
            data.Add("username", newName);
            AddMd5(data);
            AsyncHttp httpHandle = AsyncHttp.Request(url, AsyncHttp.eRequestType.POST, null, data, cookies, 10000,
                null,
                (htp) =>
                {
                    string text = htp.Text;
                    outPInfo?.Invoke(text);
                }, true);
        }

        /// <summary>
        /// Every builder calls this on its form after adding the fields and before
        /// AsyncHttp.Request, except ActiveDevice and GetJihuoList, which send no form.
        /// </summary>
        public static void AddMd5(IDictionary<string, string> form)
        {
        }

        /// <summary>
        /// cookie序列化
        /// </summary>
        public static void SerializeCookieCollection()
        {
            if (cookies == null) Debug.Log("执行序列化但cookie为null");
            var serializedStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(serializedStream);
            if (cookies == null)
            {
                // A count of -1 marks a missing collection, so Deserialize can tell it from an
                // empty one: any negative count restores null, while 0 restores an empty
                // collection.
                writer.Write(-1);
            }
            else
            {
                // Record layout, which DeserializeCookieCollection must read in the same order: an
                // Int32 count, then for each cookie the Name, Value, Path and Domain as
                // length-prefixed strings, Expires as an Int64 from ToBinary, then Secure and
                // HttpOnly as one byte each. Null strings are written as empty because
                // BinaryWriter.Write(string) rejects null.
                writer.Write(cookies.Count);
                foreach (Cookie cookie in cookies)
                {
                    writer.Write(cookie.Name ?? string.Empty);
                    writer.Write(cookie.Value ?? string.Empty);
                    writer.Write(cookie.Path ?? string.Empty);
                    writer.Write(cookie.Domain ?? string.Empty);
                    writer.Write(cookie.Expires.ToBinary());
                    writer.Write(cookie.Secure);
                    writer.Write(cookie.HttpOnly);
                }
            }
            // Flushing before ToArray puts every buffered byte into the stream that gets encoded.
            writer.Flush();

            //储存Cookie的base64格式
            string stringCookie = Convert.ToBase64String(serializedStream.ToArray());
            // Overwrites any earlier save. For a single cookie the stored text is the Base64 of
            // the four count bytes followed by that cookie's record.
            PlayerPrefs.SetString("HTTPCookie", stringCookie);
            Debug.Log("cookie序列化:" + stringCookie.Length);
            serializedStream.Close();
        }

        /// <summary>
        /// cookie反序列
        /// </summary>
        public static void DeserializeCookieCollection()
        {
            // Reads the Base64 text written by SerializeCookieCollection. When nothing was saved
            // or LogOut blanked the entry, the decoded array is empty, ReadInt32 throws, and the
            // catch turns that into null.
            string stringCookie = PlayerPrefs.GetString("HTTPCookie", string.Empty);

            //将base64格式的cookie装为byte[]
            byte[] serializedData = Convert.FromBase64String(stringCookie);
            var serializedStream = new MemoryStream(serializedData);
            BinaryReader reader = new BinaryReader(serializedStream);

            CookieCollection result = null;
            try
            {
                // A negative count leaves result null. A count of 2 reads two records, each
                // holding name, value, path, domain, expiry, Secure and HttpOnly.
                int count = reader.ReadInt32();
                if (count >= 0)
                {
                    result = new CookieCollection();
                    for (int i = 0; i < count; i++)
                    {
                        string name = reader.ReadString();
                        string value = reader.ReadString();
                        string path = reader.ReadString();
                        string domain = reader.ReadString();
                        // Name, value, path and domain go through the constructor; the expiry and
                        // the two flags are set afterwards from the following fields.
                        Cookie cookie = new Cookie(name, value, path, domain);
                        cookie.Expires = DateTime.FromBinary(reader.ReadInt64());
                        cookie.Secure = reader.ReadBoolean();
                        cookie.HttpOnly = reader.ReadBoolean();
                        result.Add(cookie);
                    }
                }
            }
            catch (Exception)
            {
                // Any read or Cookie construction failure discards the partial collection, so
                // nothing half restored is kept.
                result = null;
            }

            // Replaces the shared session even when the result is null, so a failed restore also
            // clears cookies already held in memory.
            cookies = result;
            serializedStream.Close();
        }
    }
}
