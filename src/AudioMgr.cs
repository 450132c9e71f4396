/*
 * Plays clips on five AudioSources, one per MusicLayer, fed from one static list of requests.
 * PlayClip appends a request, first discarding requests still waiting on that layer when the type
 * is Skip or Loop. A coroutine started in Start wakes every UpdateSpan seconds, takes the earliest
 * waiting request of each layer, and starts it on that layer's source if the source is idle. It
 * then drops only the requests it started. A looping source never goes idle, so later requests on
 * its layer wait until ClearLayer stops it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioMgr : MonoBehaviour
{
    /// <summary>
    /// Skip and Loop discard requests still waiting on the layer but leave the clip already
    /// playing, so the new one starts when that source goes idle; Loop and QeuenLoop make the
    /// source loop.
    /// </summary>
    public enum MusicPlayType
    {
        Skip, Qeuen, Loop, QeuenLoop
    }

    /// <summary>
    /// Each value's integer is the index of its AudioSource and of its slot in the arrays of five
    /// used below.
    /// </summary>
    public enum MusicLayer
    {
        BG, Name, Introduce, Other1, Other2
    }




    private static AudioMgr inst;


    /// <summary>
    /// One queued play request; the static list holds the requests of every layer in the order they
    /// were added.
    /// </summary>
    private class ClipQeuen
    {
        public AudioClip clip;
        public MusicLayer layer;
        public MusicPlayType type;


        static List<ClipQeuen> allClip = new List<ClipQeuen>();

        public static ClipQeuen NewNode(AudioClip mclip, MusicLayer mlayer, MusicPlayType mtype)
        {
            return new ClipQeuen() { clip = mclip, layer = mlayer, type = mtype };
        }

        public static ClipQeuen PickFirst()
        {
            if (allClip.Count <= 0)
            {
                return null;
            }

            ClipQeuen res = allClip[0];
            allClip.Remove(res);
            return res;
        }

        /// <summary>
        /// 获取每一层最前面的节点
        /// </summary>
        /// <param name="remove">是否移除这些节点</param>
        /// <returns></returns>
        public static ClipQeuen[] QueryTopEachLayer5(bool remove = true)
        {
            // Scanning in add order keeps the first request per layer: with [BG a, Name b, BG c]
            // the result is a at 0, b at 1 and nulls elsewhere.
            ClipQeuen[] res = new ClipQeuen[5];

            for (int i = 0; i < allClip.Count; ++i)
            {
                if (res[(int)(allClip[i].layer)] == null)
                {
                    res[(int)(allClip[i].layer)] = allClip[i];
                }
            }

            if (remove)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (res[i] != null)
                    {
                        allClip.Remove(res[i]);
                    }
                }
            }

            return res;
        }

        public static void Add(ClipQeuen node)
        {
            allClip.Add(node);
        }

        public static void Remove(params ClipQeuen[] cqs)
        {
            for (int i = 0; i < cqs.Length; ++i)
            {
                if (cqs[i] != null)
                {
                    allClip.Remove(cqs[i]);
                }
            }
        }

        public static void ClearLayer(MusicLayer layer)
        {
            // Walking backwards lets Remove shrink the list without skipping the entry that slides
            // into the current index.
            for (int i = allClip.Count - 1; i >= 0; --i)
            {
                ClipQeuen node = allClip[i];
                if (node.layer == layer)
                {
                    allClip.Remove(node);
                }
                node = null;
            }
        }
    }


    /// <summary>
    /// A new component gets its sources only once Start runs, so until then IsPlaying reports false
    /// and queued requests wait.
    /// </summary>
    public static AudioMgr Inst
    {
        get
        {
            lock (mutex)
            {
                if (inst == null)
                {
                    GameObject go = new GameObject("AudioMgr");
                    inst = go.AddComponent<AudioMgr>();
                }
                return inst;
            }
        }

    }

    /// <summary>
    /// 音频队列
    /// </summary>
    ClipQeuen curClip;

    private AudioSource[] audioSourceLayers = new AudioSource[5];

    public float UpdateSpan = 0.1f;

    bool isDestroying = false;
    private static readonly object mutex = new object();

    private void Awake()
    {
        if (inst == null)
        {
            inst = this;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(this);

        for (int i = 0; i < 5; ++i)
        {
            AudioSource asrc = gameObject.AddComponent<AudioSource>();
            audioSourceLayers[i] = asrc;
        }

        StartCoroutine(UpdateList());
    }

    public void PlayClip(AudioClip clip, MusicLayer layer, MusicPlayType type)
    {
        if (type == MusicPlayType.Loop || type == MusicPlayType.Skip)
        {
            ClipQeuen.ClearLayer(layer);
        }
        ClipQeuen.Add(ClipQeuen.NewNode(clip, layer, type));
    }

    public bool IsPlaying(MusicLayer layer)
    {
        return audioSourceLayers[(int)(layer)] != null && audioSourceLayers[(int)(layer)].isPlaying;
    }

    IEnumerator UpdateList()
    {
        while (!isDestroying)
        {
            yield return new WaitForSeconds(UpdateSpan);

            // Peeks with remove false; requests not started here stay queued for a later pass.
            ClipQeuen[] CQ5 = ClipQeuen.QueryTopEachLayer5(false);

            for (int i = 0; i < 5; i++)
            {
                if (!IsPlaying((MusicLayer)i) && CQ5[i] != null)
                {
                    audioSourceLayers[i].clip = CQ5[i].clip;
                    audioSourceLayers[i].Play();
                    audioSourceLayers[i].loop = CQ5[i].type == MusicPlayType.Loop || CQ5[i].type == MusicPlayType.QeuenLoop;

                }
                else
                {
                    // Nulling the slot keeps Remove below from dropping a request whose layer was
                    // still busy.
                    CQ5[i] = null;
                }
            }

            ClipQeuen.Remove(CQ5);
        }
    }



    /// <summary>
    /// Unlike PlayClip, this also stops the clip now playing on the layer.
    /// </summary>
    public void ClearLayer(MusicLayer l)
    {
        ClipQeuen.ClearLayer(l);
        if (audioSourceLayers[(int)l] != null)
        {
            audioSourceLayers[(int)l].Stop();
        }
    }

    private void OnDestroy()
    {
        isDestroying = true;
    }

}
