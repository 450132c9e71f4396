/*
 * Each frame, unless the Other1 audio layer is playing, passes this object and AR_zhu.anim to the
 * shared tap-to-animate helper.
 */
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;
using ALDEDOR;

public class zhu_new : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            music_manager_elledor_new.Update_MouseDown_OnlyAnim(this.gameObject, AR_zhu.anim);
        }
    }
}
