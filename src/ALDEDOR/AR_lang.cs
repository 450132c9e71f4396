/*
 * Waits until the first child holds a model, finds it by its clone name, adds a disabled
 * hongtailang, then hooks Showed and XQ_onforL. The handlers share state through hongtailang's
 * static arrays. On each show Start_Find stores the three guo_cai parts, hidden, plus the three
 * pan_cai plates and chanzi. Showed then hides the plate and chanzi renderers and starts a looping
 * sound. XQ_onforL acts when found is false: it disables hongtailang, hides the same renderers,
 * crossfades to "anim3" and stops hongtailang's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_lang : MonoBehaviour
    {

        GameObject prefab_Model;
        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);


            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<hongtailang>().enabled = false;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            prefab_Model.GetComponent<hongtailang>().enabled = true;
            // Start_Find must run before the loop below, which reads the arrays it fills; indexes
            // 0 to 2 mean hongtailang.pan_cai needs at least three slots.
            Start_Find();

            for (int i = 0; i < 3; i++)
            {
                if (hongtailang.pan_cai[i] != null)
                {
                    hongtailang.pan_cai[i].GetComponent<MeshRenderer>().enabled = false;
                }
                // The chanzi check sits inside the loop, so it repeats three times with the same
                // result.
                if (hongtailang.chanzi != null)
                {
                    hongtailang.chanzi.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
                }
            }

            // The clip name comes from the current object's name: an object named X plays
            // "X_yinxiao" on the Name layer in Loop mode.
            music_manager_elledor_new.yinxiao((music_manager_elledor_new.curren_or_last_gameobject.name + "_yinxiao"), AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Loop);
        }
        void Start_Find()
        {

            BTFind btf = new BTFind(transform);
            // Each guo part is stored and deactivated at once, so all three start hidden on every
            // show; a name not found leaves that slot as it was.
            Transform g0 = btf.FindByName("guo0", 0);
            if (g0 != null)
            {
                hongtailang.guo_cai[0] = g0.gameObject;
                hongtailang.guo_cai[0].SetActive(false);
            }

            Transform g1 = btf.FindByName("guo1", 0);
            if (g1 != null)
            {
                hongtailang.guo_cai[1] = g1.gameObject;
                hongtailang.guo_cai[1].SetActive(false);
            }

            Transform g2 = btf.FindByName("guo2", 0);
            if (g2 != null)
            {
                hongtailang.guo_cai[2] = g2.gameObject;
                hongtailang.guo_cai[2].SetActive(false);
            }




            // The finders are interchangeable, so Box005 and the rest are looked up with btf as
            // well.
            BTFind pan_find = new BTFind(transform);
            Transform pan0 = pan_find.FindByName("Box004", 0);
            if (pan0 != null)
            {
                hongtailang.pan_cai[0] = pan0.transform.gameObject;
            }

            Transform pan1 = btf.FindByName("Box005", 0);
            if (pan1 != null)
            {
                hongtailang.pan_cai[1] = pan1.transform.gameObject;
            }

            Transform pan2 = btf.FindByName("cg568.com", 0);
            if (pan2 != null)
            {
                hongtailang.pan_cai[2] = pan2.transform.gameObject;
            }

            Transform chan = btf.FindByName("Rectangle20", 0);
            if (chan != null)
            {
                hongtailang.chanzi = chan.transform.gameObject;
            }

        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (prefab_Model.GetComponent<hongtailang>() != null)
                {
                    // Disabling a MonoBehaviour does not stop coroutines it already started, so
                    // hongtailang's coroutines are stopped separately at the end.
                    prefab_Model.GetComponent<hongtailang>().enabled = false;
                }



                for (int i = 0; i < 3; i++)
                {
                    if (hongtailang.pan_cai[i] != null)
                    {
                        if (hongtailang.pan_cai[i].GetComponent<MeshRenderer>() != null)
                        {
                            hongtailang.pan_cai[i].GetComponent<MeshRenderer>().enabled = false;
                        }
                        if (hongtailang.chanzi.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                        {
                            hongtailang.chanzi.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
                        }
                    }
                }



                if (GetComponentInChildren<Animator>() != null)
                {
                    // Loss crossfades to "anim3" here, not to the "New State" used by the other
                    // handlers in this namespace.
                    GetComponentInChildren<Animator>().CrossFade("anim3", 0.1f);
                }
                
                // Stops the pending plate reveal, so no plate shows after the page is gone.
                prefab_Model.GetComponent<hongtailang>().StopAllCoroutines();
            }
        }
    }
}
