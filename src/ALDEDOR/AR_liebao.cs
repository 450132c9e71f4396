/*
 * Waits for the model clone under this object, then wires up several scene objects with disabled
 * behaviours. These are the LT_liebao object found scene-wide, plus the LT_tuTengNiao, rou and
 * Box001 objects found through BTFind. On show it enables them and swaps which meat mesh is
 * visible. On loss it disables them and fades both Animators back to "New State". Update keeps the
 * rou mesh hidden while AR_Show.VR_Manager tests true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_liebao : MonoBehaviour
    {
        GameObject prefab_Model;

        GameObject liebao;
        GameObject tutengniao;
        /// <summary>
        /// Static, so whichever AR_liebao instance runs Start last decides the object every
        /// instance and Update refer to.
        /// </summary>
        public static GameObject rou;
        public static GameObject liebao_rou;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                // Searched across the whole loaded scene by GameObject.Find, not only under this
                // transform like the other lookups here.
                liebao = GameObject.Find("LT_liebao");
                // Each behaviour is added and then disabled at once, so its Start and Update wait
                // until Showed enables it.
                liebao.AddComponent<SetBool>();
                liebao.GetComponent<SetBool>().enabled = false;
                liebao.AddComponent<liebao_Texiao>();
                liebao.GetComponent<liebao_Texiao>().enabled = false;
                

                BTFind btf2 = new BTFind(transform);
                Transform bird = btf2.FindByName("LT_tuTengNiao", 0);
                if (bird != null)
                {
                    tutengniao = bird.transform.gameObject;
                    tutengniao.AddComponent<SetBool>();
                    tutengniao.GetComponent<SetBool>().enabled = false;

                    tutengniao.AddComponent<tuTengNiao_Texiao>();
                    tutengniao.GetComponent<tuTengNiao_Texiao>().enabled = false;
                }

                BTFind btf3 = new BTFind(transform);
                Transform meat = btf3.FindByName("rou", 0);
                if (meat != null)
                {
                    rou = meat.transform.gameObject;
                    rou.AddComponent<liebao_tutengniao>();
                    rou.GetComponent<liebao_tutengniao>().enabled = false;
                    // The rou mesh starts hidden and stays hidden in Showed too. Only Box001's
                    // mesh is switched on when the drawing is shown.
                    rou.GetComponent<MeshRenderer>().enabled = false;
                }

                BTFind btf4 = new BTFind(transform);
                Transform leopard_meat = btf4.FindByName("Box001", 0);
                if (leopard_meat != null)
                {
                    liebao_rou = leopard_meat.transform.gameObject;
                }



                // Subscribed only when the clone was found. Without it, neither handler ever runs.
                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            Debug.Log("绘本完成");
            liebao.GetComponent<SetBool>().enabled = true;
            tutengniao.GetComponent<SetBool>().enabled = true;
            rou.GetComponent<liebao_tutengniao>().enabled = true;
            // Shows the Box001 mesh and keeps rou's hidden. Losing the target does not switch
            // these meshes back.
            liebao_rou.GetComponent<MeshRenderer>().enabled = true;
            rou.GetComponent<MeshRenderer>().enabled = false;
            //特效
            if (tutengniao.GetComponent<tuTengNiao_Texiao>() != null)
            {
                tutengniao.GetComponent<tuTengNiao_Texiao>().enabled = true;
            }

            if (liebao.GetComponent<liebao_Texiao>() != null)
            {
                liebao.GetComponent<liebao_Texiao>().enabled = true;
            }

        }
        
        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            // Only loss is handled. Each behaviour is disabled if present, and then the Animators
            // are faded to "New State" over 0.1 so the animation restarts next time.
            if (!found)
            {
                if (liebao.GetComponent<SetBool>() != null)
                {
                    liebao.GetComponent<SetBool>().enabled = false;
                }

                if (tutengniao.GetComponent<SetBool>() != null)
                {
                    tutengniao.GetComponent<SetBool>().enabled = false;
                }

                if (rou.GetComponent<liebao_tutengniao>() != null)
                {
                    rou.GetComponent<liebao_tutengniao>().enabled = false;
                }

                if (tutengniao.GetComponent<tuTengNiao_Texiao>() != null)
                {
                    tutengniao.GetComponent<tuTengNiao_Texiao>().enabled = false;
                }

                if (liebao.GetComponent<liebao_Texiao>() != null)
                {
                    liebao.GetComponent<liebao_Texiao>().enabled = false;
                }

                //让动画从头开始
                if (liebao.GetComponentInChildren<Animator>() != null)
                {
                    liebao.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }

                //让动画从头开始
                if (tutengniao.GetComponent<Animator>() != null)
                {
                    tutengniao.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
            }
        }

        /// <summary>
        /// Runs every frame from the start, independent of the tracker events.
        /// </summary>
        private void Update()
        {
            if (AR_Show.VR_Manager)
            {
                // Re-hides the rou mesh each frame while AR_Show.VR_Manager tests true, overriding
                // anything that showed it in between.
                rou.GetComponent<MeshRenderer>().enabled = false;
            }
        }

    }
}
