/*
 * Plays a target's _CL clip, taken by name from music_load.yinxiao_cl, on the Other1 layer when
 * the target is shown, and clears that layer when the target is lost. A click after the first
 * animation has finished plays the clip again and pulses the Animator's next flag for 0.1 s.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;

public class music_manager_elledor : MonoBehaviour
{
    int radom;

    IEnumerator Start()
    {
        // Subscribes only after 0.1 s, so a show event raised before then is missed.
        yield return new WaitForSeconds(0.1f);

        GetComponent<DrawBehaviour>().OnTarShow += Showed;

        GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
    }

    void Showed(RalmeVan.DrawableTracker D, GameObject G)
    {
        for (int i = 0; i < music_load.yinxiao_cl.Length; i++)
        {
            // The clip is picked from CurrentFound's name, so a target named X needs a clip named
            // X_CL. CurrentFound must be set when the event fires.
            if (music_load.yinxiao_cl[i].name == DIYTrackerHandle.CurrentFound.name + "_CL")
            {
                AudioMgr.Inst.PlayClip(music_load.yinxiao_cl[i], AudioMgr.MusicLayer.Other1, AudioMgr.MusicPlayType.Skip);
            }
        }
    }

    void XQ_onforL(bool found, DIYTrackerHandle d)
    {
        // Only a lost event (found false) clears the layer; found events are ignored.
        if (!found && AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
        {
            AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Other1);
        }
    }

    void Update()
    {
        if (DIYTrackerHandle.CurrentFound != null && DIYTrackerHandle.CurrentFound.gameObject.name == gameObject.name)
        {
            // A normalizedTime above 1 means layer 0's current state has played through at least
            // once. Both that and a click are required.
            if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                {
                    Debug.Log("当前触摸在UI上");
                }

                else if (DIYTrackerHandle.CurrentFound.gameObject != null)
                {
                    for (int i = 0; i < music_load.yinxiao_cl.Length; i++)
                    {
                        // A click does not start the clip while Other1 is still playing.
                        if (music_load.yinxiao_cl[i].name == DIYTrackerHandle.CurrentFound.name + "_CL"&&!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
                        {
                            AudioMgr.Inst.PlayClip(music_load.yinxiao_cl[i], AudioMgr.MusicLayer.Other1, AudioMgr.MusicPlayType.Skip);
                            GetComponentInChildren<Animator>().SetBool("next", true);
                            // wait clears next 0.1 s later, so the flag acts as a short pulse.
                            StartCoroutine(wait());

                        }
                    }
                }

            }

        }
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Animator>().SetBool("next", false);
    }
}
