/*
 * Cowboy interaction: after the current animation has finished and Other1 audio is idle, a click
 * not on UI picks "anim0" or "anim1" at random and cuts to it. "anim0" also spawns an effect at
 * the "niuzai_texiao" marker and, after 2.2 s, plays the current object's "_CL_2" clip, then a
 * second later requests "_CL_0"; "anim1" requests "_CL_1" after 2.2 s.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;
using UnityEngine.EventSystems;

public class niuZai_texiao : MonoBehaviour
{
    public static GameObject Texiao;
    private GameObject texiao_pos;
    int x;
    string[] anim = new string[2];
    string niuzai_anim = string.Empty;
    void Start()
    {
        anim[0] = "anim0";
        anim[1] = "anim1";
        BTFind btf = new BTFind(transform);
        Transform t = (btf.FindByName("niuzai_texiao"));
        if (t != null) texiao_pos = t.gameObject;

    }
	void Update()
	{
		if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
		{
			if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
			{
				if (EventSystem.current.currentSelectedGameObject != null)
				{
					Debug.Log("当前触摸在UI上");
				}
				else
				{
					// Integer Random.Range excludes the upper bound, so x is 0 or 1.
					x = Random.Range(0, 2);
					Debug.Log(x);

					niuzai_anim = anim[x];
					if (GetComponentInChildren<Animator>() != null)
					{
						// A zero-length CrossFade switches to the state at once.
						GetComponentInChildren<Animator>().CrossFade(niuzai_anim, 0f);
					}
					if (x == 0)
					{
						Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/niuZai_texiao")) as GameObject;
						Texiao.transform.position = texiao_pos.transform.position;
						StartCoroutine(wait());
						// x is only used within this click; -1 leaves no pending choice.
						x = -1;
					}
					else
					{
						StartCoroutine(wait2());
						x = -1;

					}


				}
			}
		}
		
	}

    /// <summary>
    /// Static, but started through this instance's StartCoroutine, so it runs on this component.
    /// </summary>
    public static IEnumerator wait()
    {
        yield return new WaitForSeconds(2.2f);
        yin_xiao_play(2);
        yield return new WaitForSeconds(1f);

        music_manager_elledor_new.CL_EL("_CL_0");
    }
    public static IEnumerator wait2()
    {
        yield return new WaitForSeconds(2.2f);
        music_manager_elledor_new.CL_EL("_CL_1");
    }
    /// <summary>
    /// Plays every clip in music_load.yinxiao_cl whose name is the current object's name plus
    /// "_CL_" plus num, e.g. "new_niuzai_CL_2" for num 2 if the current object is "new_niuzai".
    /// </summary>
    public static void yin_xiao_play(int num)
    {
        for (int i = 0; i < music_load.yinxiao_cl.Length; i++)
        {
            if (music_manager_elledor_new.curren_or_last_gameobject != null && music_load.yinxiao_cl[i].name == music_manager_elledor_new.curren_or_last_gameobject.name + "_CL_" + num)
            {
                AudioMgr.Inst.PlayClip(music_load.yinxiao_cl[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);

            }

        }


    }

}
