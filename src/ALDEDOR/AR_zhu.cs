/*
 * Waits until the first child holds a model, finds it by clone name and gives the zhu_texiao part
 * an enabled ElleDor_texiao. It then adds a disabled zhu_new and hooks Showed and XQ_onforL.
 * Showed calls CL_EL with "_CL" and enables zhu_new. XQ_onforL acts when found is false: it resets
 * the animator, destroys zhu_texiao.Texiao and disables zhu_new.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_zhu : MonoBehaviour
    {


        GameObject prefab_Model;
        GameObject zhu_add_texiao;

        /// <summary>
        /// Static and shared by every instance; both entries stay null until Start gets past its
        /// wait loop, then hold "anim0" and "anim2".
        /// </summary>
        public static string[] anim = new string[2];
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


                BTFind btf2 = new BTFind(transform);
                Transform zhu_add = btf2.FindByName("zhu_texiao", 0);
                if (zhu_add != null)
                {
                    zhu_add_texiao = zhu_add.transform.gameObject;
                    zhu_add_texiao.AddComponent<ElleDor_texiao>();
                }


                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;



                prefab_Model.AddComponent<zhu_new>().enabled = false;
            }

            // These run whether or not the model was found.
            anim[0] = "anim0";
            anim[1] = "anim2";
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            music_manager_elledor_new.CL_EL("_CL");
            prefab_Model.GetComponent<zhu_new>().enabled = true;
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                Destroy(zhu_texiao.Texiao);
                prefab_Model.GetComponent<zhu_new>().enabled = false;
            }
        }



    }
}
