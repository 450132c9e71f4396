/*
 * Totem-bird interaction: with a current object set, its animation finished and the BG, Other2 and
 * Name audio layers idle, a click not on UI spawns the bird effect and plays thunder and call
 * sounds queued on BG plus a wing sound on Other2. The spawn point is a child marker chosen by
 * whether the current object is "new_liebao" or "new_tutengniao".
 */
using UnityEngine;
using RalmeVan;
using UnityEngine.EventSystems;

public class tuTengNiao_Texiao : MonoBehaviour
{
    public static GameObject TeXiao;
    private GameObject tutengniao_texiao_position;
    private GameObject tutengniao_texiao_niao_position;
    void Start()
    {
        BTFind btf = new BTFind(transform);
        Transform t = (btf.FindByName("tutengniao_texiao"));
        Transform s = (btf.FindByName("tutengniao_texiao_niao"));

        // Either marker stays null when its child is missing.
        if (t != null) tutengniao_texiao_position = t.gameObject;
        if (s != null) tutengniao_texiao_niao_position = s.gameObject;

    }
    void Update()
    {
        if (music_manager_elledor_new.curren_or_last_gameobject != null)
        {
            if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                    else
                    {
                        TeXiao = Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/tuTengNiao_texiao")) as GameObject;
                        // For any other current object name, the effect keeps the prefab's own
                        // position.
                        if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_liebao")
                        {
                            TeXiao.transform.position = tutengniao_texiao_position.transform.position;
                        }
                        else if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_tutengniao")
                        {
                            TeXiao.transform.position = tutengniao_texiao_niao_position.transform.position;
                        }
                        // BG is one of the layers checked before a click is accepted, and both
                        // queued sounds go onto it.
                        music_manager_elledor_new.yinxiao("new_tutengniao_leisheng", AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Qeuen);
                        music_manager_elledor_new.yinxiao("new_tutengniao_jiao", AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Qeuen);
                        music_manager_elledor_new.yinxiao("new_tutengniao_chibang", AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Skip);
                    }

                }
            }
        }

    }




}
