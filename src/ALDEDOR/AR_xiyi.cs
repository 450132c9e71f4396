/*
 * Waits for the model clone, adds a disabled xiyi_add to it and subscribes to show and lost
 * events. On every show, it reloads three textures into xiyi's static fields, enables xiyi and
 * xiyi_add, and resets the Animator. It then records the current main texture of xiyi.xiyi1 as
 * xiyi_add.xiyi_Old_texture. Loss disables xiyi_add and xiyi again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_xiyi : MonoBehaviour
    {
        GameObject prefab_Model;

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<xiyi_add>();
                // Added disabled, so its Start and Update wait until Showed enables it.
                prefab_Model.GetComponent<xiyi_add>().enabled = false;

                BTFind btf2 = new BTFind(transform);


                
                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            //贴图
            xiyi.one = Resources.Load("Texture/Xiyi/shadi", typeof(Texture)) as Texture;

            xiyi.two = Resources.Load("Texture/Xiyi/shitou", typeof(Texture)) as Texture;

            xiyi.three = Resources.Load("Texture/Xiyi/xianrenzhang", typeof(Texture)) as Texture;

            if (prefab_Model.GetComponentInChildren<xiyi>() != null)
            {
                prefab_Model.GetComponentInChildren<xiyi>().enabled = true;
            }

            if (prefab_Model.GetComponent<xiyi_add>() != null)
            {
                prefab_Model.GetComponent<xiyi_add>().enabled = true;
            }

            // Uses the first Animator under this object. A fade time of 0 jumps to "New State" at
            // once.
            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("New State", 0);
            }


            //第一次绘本默认使用这个贴图
            if (xiyi.xiyi1 != null && xiyi.xiyi1.GetComponentInChildren<Renderer>().material.mainTexture != null)
            {
                // Reading Renderer.material gives that renderer its own material instance, so the
                // stored texture comes from xiyi1's first child renderer.
                xiyi_add.xiyi_Old_texture = xiyi.xiyi1.GetComponentInChildren<Renderer>().material.mainTexture;
            }
            
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {

                if (prefab_Model.GetComponent<xiyi_add>() != null)
                {
                    prefab_Model.GetComponent<xiyi_add>().enabled = false;
                }

                if (prefab_Model.GetComponentInChildren<xiyi>() != null)
                {
                    // xiyi is found on prefab_Model or its children, not necessarily on the model
                    // root.
                    prefab_Model.GetComponentInChildren<xiyi>().enabled = false;
                }
            }
        }

    }
}
