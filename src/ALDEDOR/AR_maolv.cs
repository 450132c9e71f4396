/*
 * Waits until the first child holds a model, finds it by clone name, adds disabled SetBool and
 * maolv components and hooks Showed and XQ_onforL. On each show, start_Find stores the
 * lv_Circle001 node in the static lv_guo. texiao_music then spawns an effect into the static
 * Texiao, attaches it to that node and plays sounds, and maolv is enabled. XQ_onforL acts when
 * found is false: it destroys Texiao, returns the animator to "New State" and disables maolv.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;
namespace ALDEDOR
{
    public class AR_maolv : MonoBehaviour
    {


        GameObject prefab_Model;
        public static GameObject lv_guo;
        public static GameObject Texiao;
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



                prefab_Model.AddComponent<SetBool>();
                prefab_Model.GetComponent<SetBool>().enabled = false;

                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;

                prefab_Model.AddComponent<maolv>().enabled = false;
            }
        }

        void Showed(DrawableTracker D, GameObject G)
        {
            // start_Find must run first, because texiao_music places the effect at lv_guo.
            start_Find();
            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("anim0", 0.1f);
            }

            texiao_music();
            prefab_Model.GetComponent<maolv>().enabled = true;

        }

        void start_Find()
        {
            BTFind btf = new BTFind(transform);
            Transform circle = btf.FindByName("lv_Circle001", 0);
            if (circle != null)
            {
                lv_guo = circle.gameObject;
            }
        }

        void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (found == false)
            {
                Destroy(Texiao);
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                prefab_Model.GetComponent<maolv>().enabled = false;

            }
        }
        void texiao_music()
        {
            // Each show makes a new effect and overwrites Texiao, so loss destroys only the latest
            // one; parenting it to lv_guo keeps it following that node.
            Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/new_maolv_texiao"));
            Texiao.transform.position = lv_guo.transform.position;
            Texiao.transform.parent = lv_guo.transform;


            music_manager_elledor_new.peiyue();
            music_manager_elledor_new.CL_EL("_CL");

        }
    }
}
