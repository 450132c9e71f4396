using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ALDEDOR
{
    /// <summary>
    /// 异步http请求：请求在后台线程里发出，结果通过回调返回（可经ThreadWrapper回到主线程）
    /// </summary>
    public class AsyncHttp
    {
        public enum eRequestType { GET, POST }

        /// <summary>
        /// 返回的正文；没有收到回应时为null
        /// </summary>
        public string Text = null;

        /// <summary>
        /// 服务器的回应（含Cookies）；没有收到回应时为null
        /// </summary>
        public HttpWebResponse httpRes = null;

        /// <summary>
        /// 请求失败：没有回应，超时，或者状态码不是2xx
        /// </summary>
        public bool HasError = false;

        /// <summary>
        /// 发出请求并立即返回
        /// </summary>
        /// <param name="url"></param>
        /// <param name="type"></param>
        /// <param name="headers">额外的请求头，可为null</param>
        /// <param name="form">表单字段，POST时url编码后作为正文，GET时接在url后；可为null</param>
        /// <param name="cookies">随请求发送的cookie，可为null</param>
        /// <param name="timeout">超时，毫秒</param>
        /// <param name="body">POST的原始正文，给出时代替form；可为null</param>
        /// <param name="callback">请求结束（成功或失败）后调用，可为null</param>
        /// <param name="callbackOnMainThread">true: the callback goes through
        /// ThreadWrapper.Invoke to the main thread (ThreadWrapper.Init must have been called);
        /// false: it runs on the worker thread.</param>
        /// <returns></returns>
        public static AsyncHttp Request(string url, eRequestType type, Dictionary<string, string> headers,
            Dictionary<string, string> form, CookieCollection cookies, int timeout, byte[] body,
            Action<AsyncHttp> callback, bool callbackOnMainThread)
        {
            AsyncHttp htp = new AsyncHttp();
            Thread th = new Thread(() =>
            {
                htp.Send(url, type, headers, form, cookies, timeout, body);
                if (callback == null)
                {
                    return;
                }
                if (callbackOnMainThread)
                {
                    ThreadWrapper.Invoke(() => callback(htp));
                }
                else
                {
                    callback(htp);
                }
            });
            th.IsBackground = true;
            th.Start();
            return htp;
        }

        /// <summary>
        /// 生成GET参数串，如 "?r=ajax/active_state&machine_id=..."; keys and values are put in as
        /// they are, not encoded. An empty dictionary gives "".
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string CreateGetStr(Dictionary<string, string> data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in data)
            {
                sb.Append(sb.Length == 0 ? "?" : "&").Append(kv.Key).Append("=").Append(kv.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 表单url编码：a=1&b=2
        /// </summary>
        static string CreateFormStr(Dictionary<string, string> form)
        {
            StringBuilder sb = new StringBuilder();
            if (form != null)
            {
                foreach (KeyValuePair<string, string> kv in form)
                {
                    if (sb.Length > 0) sb.Append("&");
                    sb.Append(WebUtility.UrlEncode(kv.Key)).Append("=").Append(WebUtility.UrlEncode(kv.Value ?? string.Empty));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs on the worker thread. HttpWebRequest goes through WebRequest.DefaultWebProxy, so
        /// the HTTP_PROXY setting applies.
        /// </summary>
        void Send(string url, eRequestType type, Dictionary<string, string> headers,
            Dictionary<string, string> form, CookieCollection cookies, int timeout, byte[] body)
        {
            try
            {
                if (type == eRequestType.GET && form != null && form.Count > 0)
                {
                    url += (url.Contains("?") ? "&" : "?") + CreateFormStr(form);
                }
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = type.ToString();
                req.Timeout = timeout;
                req.ReadWriteTimeout = timeout;
                // A container is always set, so the response cookies are read into httpRes.Cookies.
                req.CookieContainer = new CookieContainer();
                if (cookies != null)
                {
                    foreach (Cookie c in cookies)
                    {
                        try
                        {
                            // A cookie without a domain is one of this host.
                            req.CookieContainer.Add(req.RequestUri, string.IsNullOrEmpty(c.Domain)
                                ? new Cookie(c.Name, c.Value, string.IsNullOrEmpty(c.Path) ? "/" : c.Path, req.RequestUri.Host)
                                : c);
                        }
                        catch (CookieException)
                        {
                            // A cookie of another domain is not sent to this host.
                        }
                    }
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> kv in headers)
                    {
                        req.Headers[kv.Key] = kv.Value;
                    }
                }
                if (type == eRequestType.POST)
                {
                    byte[] data = body ?? Encoding.UTF8.GetBytes(CreateFormStr(form));
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = data.Length;
                    using (Stream s = req.GetRequestStream())
                    {
                        s.Write(data, 0, data.Length);
                    }
                }
                httpRes = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e)
            {
                // An error status still comes with a response, whose body is read below.
                HasError = true;
                httpRes = e.Response as HttpWebResponse;
            }
            catch (Exception)
            {
                HasError = true;
            }

            if (httpRes != null)
            {
                try
                {
                    // Only the stream is closed: httpRes stays open so that callers can read its
                    // Cookies.
                    using (StreamReader sr = new StreamReader(httpRes.GetResponseStream(), Encoding.UTF8))
                    {
                        Text = sr.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                    HasError = true;
                }
            }
        }
    }
}
