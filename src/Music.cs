/*
 * Loads four clips from Resources at start. On each left click or tap, it sends hema1 and then
 * shui to the Name layer of AudioMgr with the Qeuen play type.
 */
using UnityEngine;

public class Music : MonoBehaviour
{

    AudioClip hema;
    AudioClip hema1;
    AudioClip hema2;
    AudioClip shui;

    void Start()
    {
        // Resources.Load returns null for a missing clip, and that null is what gets passed on to
        // PlayClip.
        hema = Resources.Load("Music/hema", typeof(AudioClip)) as AudioClip;

        hema1 = Resources.Load("Music/hema1", typeof(AudioClip)) as AudioClip;

        hema2 = Resources.Load("Music/hema2", typeof(AudioClip)) as AudioClip;

        shui = Resources.Load("Music/shui", typeof(AudioClip)) as AudioClip;


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("声音播放");
            AudioMgr M = AudioMgr.Inst;
            M.PlayClip(hema1, AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Qeuen);
            M.PlayClip(shui, AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Qeuen);
        }
    }
}
