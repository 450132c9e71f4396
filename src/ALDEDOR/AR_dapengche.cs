/*
 * Plays one picture-book model's animation and background music when its AR target is shown, and
 * stops them when tracking is lost. Start waits until the model is loaded, then finds the
 * "(Clone)" object, gives it a disabled dapengche_new component and subscribes Showed and
 * XQ_onforL to this object's DrawBehaviour and DIYTrackerHandle events. If no clone is found,
 * neither handler is ever subscribed.
 */
using UnityEngine;
using System.Collections;
using System;
using Vuforia;

namespace ALDEDOR
{
    public class AR_dapengche : MonoBehaviour
    {

        private GameObject prefab_Model;
        private GameObject TeXiao;
        private GameObject D_dapengche;
        private int random = 0;


        // Use this for initialization
        IEnumerator Start()
        {
            // GetChild(0) needs at least one child to exist; the do-while yields before its first
            // check, so one frame always passes even if the model is already there.
            do
            {
                yield return new WaitForEndOfFrame();//使用WaitForEndOfFrame方法确保模型能够被加载完毕
            } while (transform.GetChild(0).childCount <= 0);

            BTFind btf = new BTFind(transform);
            Transform clone = btf.FindByName(gameObject.name + "(Clone)");
            if (clone != null)
            {
                prefab_Model = clone.transform.gameObject;
                prefab_Model.AddComponent<dapengche_new>().enabled = false;
                GetComponent<RalmeVan.DrawBehaviour>().OnTarShow += new Action<RalmeVan.DrawableTracker, GameObject>(Showed);
                GetComponent<RalmeVan.DIYTrackerHandle>().OnForL += new Action<bool, RalmeVan.DIYTrackerHandle>(XQ_onforL);


            }
            Transform dapengche = btf.FindByName("D_dapengche");
            if (dapengche != null)
            {
                D_dapengche = dapengche.gameObject;

            }
        }

        void Showed(RalmeVan.DrawableTracker D, GameObject G)
        {

            music_manager_elledor_new.CL_EL("_CL");
            D_dapengche.GetComponentInChildren<Animator>().CrossFade("anim0", 0);



            // The clip name is built as target name + "_peiyue_" + random, e.g. target "A" with
            // random 0 gives "A_peiyue_0"; every clip with that name is played, since the loop
            // does not stop at the first.
            for (int i = 0; i < music_load.peiyue.Length; i++)
            {
                if (music_load.peiyue[i].name == RalmeVan.DIYTrackerHandle.CurrentFound.name + "_peiyue_" + random)
                {

                    AudioMgr.Inst.PlayClip(music_load.peiyue[i], AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
                }
            }

            prefab_Model.GetComponent<dapengche_new>().enabled = true;
        }


        void XQ_onforL(bool found, RalmeVan.DIYTrackerHandle d)
        {

            if (!found)         //lost
            {
                // The null check lets a model without an Animator still have its dapengche_new
                // component disabled below.
                if(prefab_Model.GetComponentInChildren<Animator>()!=null)
                {
                    prefab_Model.GetComponentInChildren<Animator>().CrossFade("New State", 0.1f);
                }
                prefab_Model.GetComponent<dapengche_new>().enabled = false;
            }


        }
    }


}
