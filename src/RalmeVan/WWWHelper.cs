using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalmeVan
{
    /// <summary>
    /// 按顺序逐个下载一组url（http 或 file://），全部结束后回调，可把下载结果存到本地
    /// </summary>
    public class WWWHelper
    {
        /// <summary>
        /// 所有WWWHelper已下载的字节数
        /// </summary>
        public static long _allLen = 0;

        /// <summary>
        /// 当前（最近一次）Load已下载的字节数
        /// </summary>
        public static long _curLen = 0;

        /// <summary>
        /// 下载失败的url
        /// </summary>
        public List<string> allError = new List<string>();

        /// <summary>
        /// 最后一个url下载完（成功或失败）后调用
        /// </summary>
        public event Action<WWWHelper> OnDownloadOver;

        string[] urls;

        /// <summary>
        /// 下载成功的url和内容，按下载顺序
        /// </summary>
        List<KeyValuePair<string, byte[]>> loaded = new List<KeyValuePair<string, byte[]>>();

        int curIndex = 0;

        public WWWHelper(string[] urls)
        {
            this.urls = urls;
        }

        /// <summary>
        /// 已结束（成功或失败）的个数. A float, so CurIndex / Sum is the finished fraction.
        /// </summary>
        public float CurIndex
        {
            get { return curIndex; }
        }

        /// <summary>
        /// url总数
        /// </summary>
        public float Sum
        {
            get { return urls.Length; }
        }

        /// <summary>
        /// 开始下载，立即返回；下载在CoroutineWrapper的协程里进行
        /// </summary>
        public void Load()
        {
            CoroutineWrapper.Inst.StartCoroutine(_Load());
        }

        IEnumerator _Load()
        {
            _curLen = 0;
            for (int i = 0; i < urls.Length; i++)
            {
                WWW www = new WWW(urls[i]);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogFormat("下载失败:{0} {1}", urls[i], www.error);
                    allError.Add(urls[i]);
                }
                else
                {
                    byte[] bytes = www.bytes;
                    loaded.Add(new KeyValuePair<string, byte[]>(urls[i], bytes));
                    _curLen += bytes.Length;
                    _allLen += bytes.Length;
                }
                www.Dispose();
                curIndex = i + 1;
            }
            if (OnDownloadOver != null) OnDownloadOver(this);
        }

        /// <summary>
        /// 保存所有下载成功的文件到 rootFolder + (url去掉website的部分)，目录不存在会创建
        /// </summary>
        /// <param name="rootFolder"></param>
        /// <param name="website"></param>
        public void SaveAll(string rootFolder, string website)
        {
            for (int i = 0; i < loaded.Count; i++)
            {
                string url = loaded[i].Key;
                string sub = url.StartsWith(website) ? url.Substring(website.Length) : url;
                myTools.SaveBytesToFile(rootFolder + sub, loaded[i].Value);
            }
        }
    }
}
