using UnityEngine;
using Vuforia;

public class gongfugou_new : MonoBehaviour
{
    /// <summary>
    /// Holds the two state names passed to the shared tap handler; filled in Start, so nothing may
    /// read it earlier.
    /// </summary>
    string[] anim = new string[2];
    // Start is called before the first frame update
    void Start()
    {
        anim[0] = "anim0";
        anim[1] = "anim1";
    }

    // Update is called once per frame
    void Update()
    {
        // Taps only reach the shared handler while neither the Other1 nor the BG layer is playing,
        // so narration and effect audio are never cut off by a new animation.
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            music_manager_elledor_new.Update_MouseDown_OnlyAnim(this.gameObject, anim);
        }
    }
}
