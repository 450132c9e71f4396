/*
 * Loads ten sprites into a shared static array. It then waits for the model clone to appear under
 * the first child, attaches a disabled haozhu component to it, and subscribes to the tracker's
 * show and lost events. On show, the shared AR_Show.haoZhu_Image is activated and haozhu is
 * enabled. On loss, the image is hidden, haozhu is disabled and the model's Animator fades back to
 * "New State".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALDEDOR
{
    public class AR_haozhu : MonoBehaviour
    {
        GameObject prefab_Model;
        /// <summary>
        /// Static, so every instance shares one array and each Start reloads the same ten slots. A
        /// missing resource leaves its slot null because of the as cast.
        /// </summary>
        public static Sprite[] haozhu_Sprite = new Sprite[10];

        IEnumerator Start()
        {
            for(int i = 0; i < 10; i++)
            {
                // Slot i gets the sprite at Texture/Ba/ plus i+1, so slot 0 reads Texture/Ba/1 and
                // slot 9 reads Texture/Ba/10.
                haozhu_Sprite[i] = Resources.Load("Texture/Ba/" + (i + 1).ToString(), typeof(Sprite)) as Sprite;
            }

            yield return new WaitForEndOfFrame();
            while (transform.GetChild(0).childCount <= 0) yield return new WaitForEndOfFrame();

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)", 0);
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<haozhu>();
                prefab_Model.GetComponent<haozhu>().enabled = false;

                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += Showed;
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += XQ_onforL;
            }
        }

        //开始
        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {
            AR_Show.haoZhu_Image.SetActive(true);
            prefab_Model.GetComponent<haozhu>().enabled = true;  
        }

        //结束
        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {
            if (!found)
            {
                if (AR_Show.haoZhu_Image != null)
                {
                    AR_Show.haoZhu_Image.SetActive(false);
                }

                if (prefab_Model.GetComponent<haozhu>() != null)
                {
                    prefab_Model.GetComponent<haozhu>().enabled = false;
                }

                //让动画从头开始
                if (prefab_Model.GetComponentInChildren<Animator>() != null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }

                AR_Show.haoZhu_Image.SetActive(false);
            }
        }
    }
}
