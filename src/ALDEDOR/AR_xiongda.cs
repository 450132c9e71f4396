/*
 * Waits until the first child holds a model, finds it by clone name, adds a disabled xiongda_new
 * and hooks Showed and XQ_onforL. It then gives the xiong_texiao part a disabled
 * ElleDor_XiongDa_texiao. Showed plays anim0, calls CL_EL with "_CL" and enables both components.
 * XQ_onforL acts when found is false: it crossfades to "New State", destroys
 * ElleDor_XiongDa_texiao.Texiao and disables both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_xiongda : MonoBehaviour
    {

        GameObject prefab_Model;
        GameObject xiong_add_texiao;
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



                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;

                prefab_Model.AddComponent<xiongda_new>().enabled = false;
            }

            // This lookup sits outside the clone check, so the effect part is prepared even when
            // no model was found; the handlers that enable it are then never hooked.
            Transform xiong_add = btf.FindByName("xiong_texiao", 0);
            if (xiong_add != null)
            {
                xiong_add_texiao = xiong_add.transform.gameObject;
                xiong_add_texiao.AddComponent<ElleDor_XiongDa_texiao>().enabled = false;
            }

        }

        void Showed(DrawableTracker D, GameObject G)
        {
            // A transition of 0 switches to anim0 at once.
            GetComponentInChildren<Animator>().CrossFade("anim0", 0f);
            music_manager_elledor_new.CL_EL("_CL");
            prefab_Model.GetComponent<xiongda_new>().enabled = true;
            if (xiong_add_texiao != null) xiong_add_texiao.GetComponent<ElleDor_XiongDa_texiao>().enabled = true;
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                Destroy(ElleDor_XiongDa_texiao.Texiao);
                prefab_Model.GetComponent<xiongda_new>().enabled = false;
                if (xiong_add_texiao != null) xiong_add_texiao.GetComponent<ElleDor_XiongDa_texiao>().enabled = false;
            }
        }



    }
}
