/*
 * Connects the pharaoh tracker to its scene objects. Start waits until the tracked model has been
 * spawned under the first child, then hooks the draw and found/lost events. It then locates the
 * effect, bandage and model objects and stores them in static fields, which AR_falao_obj reads.
 * Update repeats that search every frame, under the AR camera when AR_Show.VR_Manager is set and
 * under the new_falao root otherwise, so the statics follow whichever copy exists. Showing the
 * target hides Falao_Bengdai, enables the tap handler on Bengdai and starts anim0; losing it
 * disables the handler and briefly sets the Animator's last flag.
 */
using System.Collections;
using System.Collections.Generic;
using RalmeVan;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class AR_falao_new : MonoBehaviour
    {
        private GameObject prefab_Model;

        /// <summary>
        /// These are shared by every instance. btf_find overwrites one only when its named child is
        /// found, so a failed search keeps the object found last.
        /// </summary>
        public static GameObject Falao_Bengdai;
        public static GameObject Bengdai;
        public static GameObject falao_Texiao;
        public static GameObject falao_Object;

        private BTFind btf3;

        private GameObject obj_ARCamera;
        private GameObject obj_Transimage;
        // Start is called before the first frame update
        IEnumerator Start()
        {
            // Polls once per frame until the first child has gained a child, so the clone searched
            // for next can be present; GetChild(0) throws if this object has no children at all.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (transform.GetChild(0).childCount <= 0);
            BTFind btf3 = new BTFind(this.transform);
            Transform clone = btf3.FindByName(this.gameObject.name + "(Clone)");
            if (clone != null)
            {
                //给DrawBehaviour脚本传入预设体(展示动画)
                prefab_Model = clone.transform.gameObject;
                // The SetBool component is attached disabled, and nothing in this class enables
                // it.
                prefab_Model.AddComponent<SetBool>().enabled = false;
                GetComponent<DrawBehaviour>().OnTarShow += Showed;
                GetComponent<DIYTrackerHandle>().OnForL += XQ_onforL;
            }
            //当前摄像机为ARcamera
            obj_ARCamera = GameObject.Find("ARCamera");
            obj_Transimage = GameObject.Find("new_falao");
            // Needs an object named new_falao in the scene; GameObject.Find returns null otherwise
            // and this call throws.
            btf_find(obj_Transimage.transform);
            // Bengdai is static, so by the next line it must have been found by btf_find here or
            // by an earlier instance.
            yield return new WaitForEndOfFrame();
            // Added disabled so taps are ignored until Showed enables it.
            Bengdai.AddComponent<AR_falao_obj>().enabled = false;
            falao_Texiao.SetActive(false);
            Falao_Bengdai.SetActive(false);
        }
        void Showed(DrawableTracker D, GameObject G)
        {
            if (Falao_Bengdai != null)
            {
                Falao_Bengdai.SetActive(false);
            }
            if (Bengdai != null)
            {
                Bengdai.GetComponent<AR_falao_obj>().enabled = true;
            }
            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("anim0", 0.0f);
            }
        }
        private void XQ_onforL(bool found, DIYTrackerHandle d)
        {
            if (!found)
            {
                if (Bengdai != null && Bengdai.GetComponent<AR_falao_obj>() != null)
                {
                    Bengdai.GetComponent<AR_falao_obj>().enabled = false;
                }
                if (GetComponentInChildren<Animator>() != null)
                {
                    GetComponentInChildren<Animator>().SetBool("last", true);
                    // The wait coroutine clears last and next 0.1 seconds later, so last is only
                    // set for a moment.
                    StartCoroutine(wait());
                }
            }
        }
        IEnumerator wait()
        {
            yield return new WaitForSeconds(0.1f);
            GetComponentInChildren<Animator>().SetBool("last", false);
            GetComponentInChildren<Animator>().SetBool("next", false);
        }
        void btf_find(Transform tran)
        {
            btf3 = new BTFind(tran);
            //AR特效
            Transform D_falao_texiao = btf3.FindByName("falao_texiao");
            if (D_falao_texiao != null)
            {
                falao_Texiao = D_falao_texiao.gameObject;
            }
            //被袋
            Transform D_bengdai = btf3.FindByName("bengdai");
            if (D_bengdai != null)
            {
                Bengdai = D_bengdai.gameObject;
            }
            //法老被袋
            Transform D_falaobengdai = btf3.FindByName("Falao_Bengdai");
            if (D_falaobengdai != null)
            {
                Falao_Bengdai = D_falaobengdai.gameObject;
            }
            //整个法老模型
            Transform D_falaoobjs = btf3.FindByName("faLao_1");
            if (D_falaoobjs != null)
            {
                falao_Object = D_falaoobjs.gameObject;
            }
        }
        private void Update()
        {
            //当前为AR摄像机则在其下重新查找物体
            if (AR_Show.VR_Manager && obj_ARCamera != null)
            {
                btf_find(obj_ARCamera.transform);
            }
            else if (obj_Transimage != null)
            {
                btf_find(obj_Transimage.transform);
            }
        }
    }
}
