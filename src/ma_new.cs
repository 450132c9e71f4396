/*
 * Finds the MA object and, if the Other2 layer is silent, calls yinxiao_Loop with _mati2. After
 * that, whenever the current object is named new_ma, each click off the UI crossfades MA's
 * Animator to anim1 over 0.1 s and calls yinxiao.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ma_new : MonoBehaviour
{

    private GameObject ma;
    private void Start()
    {
        BTFind btf = new BTFind(transform);
        Transform mas = btf.FindByName("MA");
        if(mas != null)
        {
            ma = mas.gameObject;
        }

        if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
        {
            music_manager_elledor_new.yinxiao_Loop("_mati2");
        }
    }

    private void Update()
    {
        if (music_manager_elledor_new.curren_or_last_gameobject != null)
        {
            if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_ma" && Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    Debug.Log("当前触摸在UI上");
                }
                else
                {
                    // Does nothing for the click when no Animator exists on MA or its children.
                    if (ma.GetComponentInChildren<Animator>() != null)
                    {                      
                        ma.GetComponentInChildren<Animator>().CrossFade("anim1", 0.1f);
                        music_manager_elledor_new.yinxiao();
                    }
                }
            }
        }
    }
}
