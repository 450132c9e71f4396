/*
 * Start passes the Bip001 and Xiong_Rectangle002 children to static fields of
 * ElleDor_XiongDa_texiao. Update cross-fades to anim0 and plays the _CL voice on a tap outside UI.
 * It requires a current object to be set, the current Animator state to have finished, and neither
 * the Other1 nor the BG layer to be playing.
 */
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;

public class xiongda_new : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        BTFind btf = new BTFind(this.transform);
        Transform co_game = btf.FindByName("Bip001");
        if (co_game != null)
        {
            // Each static is set only when its child is found, so a missing child leaves the
            // earlier value in place.
            ElleDor_XiongDa_texiao.co_game = co_game.transform.gameObject;
        }
        Transform D_paizi = btf.FindByName("Xiong_Rectangle002");
        if (D_paizi != null)
        {
            ElleDor_XiongDa_texiao.paizi = D_paizi.transform.gameObject;
            Debug.Log(ElleDor_XiongDa_texiao.paizi.name);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1)&& !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            if (music_manager_elledor_new.curren_or_last_gameobject != null)
            {
                if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
                {
                    //检查当前触摸是否处于UI上
                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        GetComponentInChildren<Animator>().CrossFade("anim0", 0.0f);
                        music_manager_elledor_new.CL_EL("_CL");
                    }
                }
            }
        }
    }
}
