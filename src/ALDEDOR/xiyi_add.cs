/*
 * Moves xiyi_new among three position markers and plays a matching animation on each click. Start
 * finds the markers and xiyi_new. It also finds the body Object004, stores it in the static
 * xiyi.xiyi1 and saves its starting texture. Bip001 receives a xiyi component. Update acts only
 * while the Other1 audio layer is silent and the current object is named new_xiyi. Once the
 * running state has finished, a click off the UI picks a new position, crossfades to its
 * animation, restores the saved texture and briefly disables the BoxCollider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class xiyi_add : MonoBehaviour
    {

        private GameObject xiyi_new;
        /// <summary>
        /// Entry i pairs with xiyi_anim entry i, so a single index x selects both the marker and
        /// the animation state.
        /// </summary>
        private GameObject[] xiyi_position = new GameObject[3];
        private string[] xiyi_anim = new string[3];
        private string anim;

        /// <summary>
        /// Static so the texture captured in Start can be put back after xiyi triggers or the anim1
        /// window change it.
        /// </summary>
        public static Texture xiyi_Old_texture;
        private GameObject xiyi_collider;
        /// <summary>
        /// -1 means nothing has been picked yet; otherwise it holds the last chosen index.
        /// </summary>
        private int num_old = -1;

        int x;

        private void Start()
        {
            BTFind btf = new BTFind(transform);

            Transform pos0 = btf.FindByName("xiyi_position0");
            if (pos0 != null)
            {
                xiyi_position[0] = pos0.gameObject;
            }
            Transform pos1 = btf.FindByName("xiyi_position1");
            if (pos1 != null)
            {
                xiyi_position[1] = pos1.gameObject;
            }
            Transform pos2 = btf.FindByName("xiyi_position2");
            if (pos2 != null)
            {
                xiyi_position[2] = pos2.gameObject;
            }

            Transform mascot = btf.FindByName("xiyi_new");
            if (mascot != null)
            {
                xiyi_new = mascot.gameObject;
                xiyi_new.transform.position = xiyi_position[0].transform.position;
            }

            Transform body = btf.FindByName("Object004");
            if(body != null)
            {
                xiyi.xiyi1 = body.gameObject;
                xiyi_Old_texture = xiyi.xiyi1.GetComponentInChildren<Renderer>().material.mainTexture;
            }

            Transform bip = btf.FindByName("Bip001");
            if(bip != null)
            {
                xiyi_collider = bip.gameObject;
                // The xiyi component on Bip001 changes the body texture when its trigger is
                // entered.
                xiyi_collider.gameObject.AddComponent<xiyi>();
            }

            xiyi_anim[0] = "anim0";
            xiyi_anim[1] = "anim1";
            xiyi_anim[2] = "anim2";
        }

        private void Update()
        {
            // Unity's null check is also true for a destroyed object, so a lost body reference is
            // searched for again each frame until it is found.
            if(xiyi.xiyi1 == null)
            {
                BTFind btf = new BTFind(transform);
                Transform body = btf.FindByName("Object004");
                if (body != null)
                {
                    xiyi.xiyi1 = body.gameObject;
                }
            }

            if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
            {
                if (music_manager_elledor_new.curren_or_last_gameobject != null)
                {
                    if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_xiyi")
                    {
                        // A normalizedTime above 1 means the current state has played past its end
                        // at least once; clicks are accepted only then.
                        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                        {
                            if (Input.GetMouseButtonDown(0))
                            {
                                if (EventSystem.current.currentSelectedGameObject == null)
                                {
                                    x = Random.Range(0, 3);
                                    
                                    // Stops the same index from being chosen twice in a row: a
                                    // repeated 1 or 2 becomes 0, and a repeated 0 becomes 2. For
                                    // example, with num_old 2 and a roll of 2, x and num_old both
                                    // become 0. The first click only stores its roll.
                                    if(num_old == -1)
                                    {
                                        num_old = x;
                                    } else if(num_old == x)
                                    {
                                        if (num_old == 1)
                                        {
                                            x = 0;
                                            num_old = 0;
                                        }
                                        else if(num_old == 2)
                                        {
                                            x = 0;
                                            num_old = 0;
                                        }
                                        else if(num_old == 0)
                                        {
                                            x = 2;
                                            num_old = 2;
                                        }
                                    } else
                                    {
                                        num_old = x;
                                    }

                                    xiyi_new.transform.position = xiyi_position[x].transform.position;

                                    anim = xiyi_anim[x];

                                    if (GetComponentInChildren<Animator>() != null)
                                    {
                                        GetComponentInChildren<Animator>().CrossFade(anim, 0.0f);

                                    }

                                    if (xiyi.xiyi1 != null && xiyi_Old_texture != null)
                                    {
                                        // Puts back the texture saved in Start, undoing any change
                                        // made by xiyi triggers or the anim1 window.
                                        xiyi.xiyi1.GetComponentInChildren<Renderer>().material.mainTexture = xiyi_Old_texture;
                                    }

                                    // Trigger contacts at the new position are skipped until
                                    // wait_second turns the collider back on.
                                    xiyi_collider.GetComponent<BoxCollider>().enabled = false;
                                    StartCoroutine(wait_second());
                                }
                            }
                            // While the state has finished, any BG-layer audio is cleared every
                            // frame.
                            if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
                            {
                                AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.BG);
                            }
                        } else
                        {
                            // While normalizedTime is still 1 or below, yinxiao is called on every
                            // such frame.
                            music_manager_elledor_new.yinxiao();
                        }

                        // Between 60% and 100% of anim1's first play, every frame calls CL_EL with
                        // _CL_2 and sets the body texture to xiyi.one.
                        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1"))
                        {
                            if(GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.6f)
                            {
                                if(GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
                                {
                                    music_manager_elledor_new.CL_EL("_CL_2");
                                    xiyi.xiyi1.GetComponentInChildren<Renderer>().material.mainTexture = xiyi.one;
                                }
                                
                            }                            
                        }
                    }
                }
            }
        }

        IEnumerator wait_second()
        {
            // Two end-of-frame yields keep the collider disabled through at least one rendered
            // frame after the click.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            xiyi_collider.GetComponent<BoxCollider>().enabled = true;
        }
    }
}
