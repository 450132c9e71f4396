/*
 * Spawns a cheetah effect at a child marker when the player taps the screen after the model's
 * first animation has finished. While that animation is still running, or the BG audio layer is
 * busy, it instead requests the "_pao" and "_chuqi" sounds for the current object each frame.
 * Clicking while a Name-layer sound plays spawns nothing, and that sound is then cleared.
 */
using UnityEngine;
using RalmeVan;
using UnityEngine.EventSystems;

public class liebao_Texiao : MonoBehaviour
{
    public static GameObject TeXiao;
    private GameObject liebao_texiao_position;
    void Start()
    {
        BTFind btf = new BTFind(transform);
        Transform t = (btf.FindByName("liebao_texiao"));
        // The marker stays null if no child named "liebao_texiao" exists.
        if (t != null) liebao_texiao_position = t.gameObject;

    }
    void Update()
    {
        // normalizedTime above 1 means state 0 of the first child Animator has played through
        // once.
        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG) )
        {
            if (Input.GetMouseButtonDown(0)&& !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
            {
                // A currently selected UI object is taken to mean the tap was on UI, so no effect
                // is spawned.
                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    Debug.Log("当前触摸在UI上");
                }
                else
                {
                    TeXiao = Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/lieBao_texiao")) as GameObject;
                    TeXiao.transform.parent = liebao_texiao_position.transform;
                    TeXiao.transform.position = liebao_texiao_position.transform.position;
                }
            }

			// Runs after the click check in the same frame, so one click lands on the Name layer
			// before that layer is cleared.
			if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
			{
				AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Name);
			}
        }
        else
        {
			music_manager_elledor_new.yinxiao(music_manager_elledor_new.curren_or_last_gameobject, "_pao", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);
			music_manager_elledor_new.yinxiao(music_manager_elledor_new.curren_or_last_gameobject, "_chuqi", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);

        }


    }

}
