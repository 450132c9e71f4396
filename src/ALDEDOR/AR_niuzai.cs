/*
 * Waits for the model clone, adds a disabled niuZai_texiao to it, and stores the scene object
 * named niuzai_texiao in a static field as the effect position. On show, the behaviour is enabled.
 * If an Animator exists under this object, anim0 is played at once, an effect prefab is
 * instantiated there, and niuZai_texiao.wait is run as a coroutine. On loss, the behaviour is
 * disabled, the model's Animator fades to "New State", and the effect is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_niuzai : MonoBehaviour
    {
        GameObject prefab_Model;

        public static GameObject niuzai_texiao_position;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);

            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<niuZai_texiao>();
                prefab_Model.GetComponent<niuZai_texiao>().enabled = false;

                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;

                // Searched across the whole loaded scene. Being static, the last instance to run
                // Start sets it for all.
                niuzai_texiao_position = GameObject.Find("niuzai_texiao");

            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {

            if (prefab_Model.GetComponent<niuZai_texiao>() != null)
            {
                prefab_Model.GetComponent<niuZai_texiao>().enabled = true;
            }

            // Checks Animators under this object, not under prefab_Model, so the effect is spawned
            // only when one is found here.
            if (GetComponentInChildren<Animator>() != null)
            {
                // A fade time of 0 switches to anim0 immediately.
                GetComponentInChildren<Animator>().CrossFade("anim0", 0);

                niuZai_texiao.Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/niuZai_texiao"));
                niuZai_texiao.Texiao.transform.position = niuzai_texiao_position.transform.position;

                // Started on this behaviour, so the coroutine stops if this object is disabled or
                // destroyed.
                StartCoroutine(niuZai_texiao.wait());

            }
            
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                if (prefab_Model.GetComponent<niuZai_texiao>() != null)
                {
                    prefab_Model.GetComponent<niuZai_texiao>().enabled = false;
                }
                

                //让动画从头开始
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }

                // Destroys only the instance Showed last stored in the static
                // niuZai_texiao.Texiao.
                Destroy(niuZai_texiao.Texiao);

            }
        }

    }
}
