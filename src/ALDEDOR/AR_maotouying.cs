/*
 * Waits for the first child to have children, then adds Move1 and maotouying_new, both disabled,
 * to the instantiated copy of this object and looks up maoTouYing_model and To_move. On the show
 * event it calls peiyue if the BG layer is silent, fires the maotouying and move Animator triggers
 * and enables maotouying_new. When the target is lost, it destroys maoTouYing_texiao.Texiao and
 * disables maotouying_new.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_maotouying : MonoBehaviour
    {
        GameObject prefab_Model;
        GameObject maotouying_prefab;
        GameObject To_move;
        // Use this for initialization
        IEnumerator Start()
        {
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);
            BTFind btf = new BTFind(transform);
            Transform find_gameobject1 = btf.FindByName(gameObject.name + "(Clone)");
            if (find_gameobject1 != null)
            {
                prefab_Model = find_gameobject1.transform.gameObject;
                prefab_Model.AddComponent<Move1>();
                prefab_Model.GetComponent<Move1>().enabled = false;
                prefab_Model.AddComponent<maotouying_new>().enabled = false;

                // Both handlers use prefab_Model, so they are registered only when the copy was
                // found.
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
                GetComponent<DrawBehaviour>().OnTarShow += Showed;
            }

            Transform find_gameobject2 = btf.FindByName("maoTouYing_model");
            if (find_gameobject2 != null)
            {
                maotouying_prefab = find_gameobject2.gameObject;
            }
            Transform find_gameobject3 = btf.FindByName("To_move");
            if (find_gameobject3 != null)
            {
                To_move = find_gameobject3.gameObject;
            }
        }
        private void Showed(DrawableTracker D, GameObject G)
        {            
            // Avoids calling peiyue again while the BG layer is already playing.
            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
            {
                music_manager_elledor_new.peiyue();
            }

            // The maotouying trigger goes to the first Animator found under maoTouYing_model,
            // while move goes to the Animator on To_move itself.
            maotouying_prefab.GetComponentInChildren<Animator>().SetTrigger("maotouying");

            To_move.GetComponent<Animator>().SetTrigger("move");

            prefab_Model.GetComponent<maotouying_new>().enabled = true;
        }

        private void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (!found)
            {
                Destroy(maoTouYing_texiao.Texiao);
                prefab_Model.GetComponent<maotouying_new>().enabled = false;
            }
        }
    }
}
