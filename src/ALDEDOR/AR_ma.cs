/*
 * Waits for the model clone, adds a disabled ma_new to it and subscribes to show and lost events.
 * It also looks up NiuZAI and adds a disabled ma_niuzai. On show, both are enabled, a looping
 * sound starts if layer Other2 is silent, and the ma_niuzai_qiang mesh is hidden. On loss, both
 * behaviours are disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_ma : MonoBehaviour
    {
        GameObject prefab_Model;

        GameObject niuzai;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);

            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                // AddComponent returns the new component, so it is disabled in the same statement.
                prefab_Model.AddComponent<ma_new>().enabled = false;

                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }

            // Runs even when no clone was found. In that case niuzai is prepared but no handler is
            // subscribed to use it.
            Transform cowboy = btf.FindByName("NiuZAI", 0);
            if (cowboy != null)
            {
                niuzai = cowboy.transform.gameObject;
                niuzai.AddComponent<ma_niuzai>();
                niuzai.GetComponent<ma_niuzai>().enabled = false;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            niuzai.GetComponent<ma_niuzai>().enabled = true;
            prefab_Model.GetComponent<ma_new>().enabled = true;
            // Starts the loop only while nothing plays on Other2, so showing again while it still
            // plays doesn't restart it.
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
            {
                music_manager_elledor_new.yinxiao_Loop("_mati2");
            }
            BTFind btf = new BTFind(transform);
            // The lookup is repeated on every show, and the mesh is hidden each time if the object
            // exists.
            Transform gun = btf.FindByName("ma_niuzai_qiang", 0);
            if (gun != null)
            {
                gun.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                if (niuzai.GetComponent<ma_niuzai>() != null)
                {
                    niuzai.GetComponent<ma_niuzai>().enabled = false;
                }
                // The sound started in Showed is not stopped here.
                prefab_Model.GetComponent<ma_new>().enabled = false;

                
            }
        }

    }
}
