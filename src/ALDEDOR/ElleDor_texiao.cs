/*
 * Spawns a particle effect when a collider enters this object's trigger, chosen by the collider's
 * name. A single static reference is shared by every instance, so each hit destroys the previous
 * effect before making the next one. The two named cases also play a sound through
 * music_manager_elledor_new.CL_EL.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
    public class ElleDor_texiao : MonoBehaviour
    {
        /// <summary>
        /// Shared across all instances; destroyed and replaced on every matching trigger.
        /// </summary>
        public static GameObject texiao;

        void OnTriggerEnter(Collider other)
        {
            if (other.name == "tuzi_on")
            {
                Destroy(texiao);
                texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/tuZi_texiao_On")) as GameObject;
                texiao.transform.position = other.gameObject.transform.position;
                music_manager_elledor_new.CL_EL("_CL_1");
            }
            else if (other.name == "tuzi_off")
            {
                Destroy(texiao);
                texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/tuZi_texiao_Off")) as GameObject;
                // Parented at local origin, so this effect follows the collider instead of staying
                // where it spawned.
                texiao.transform.parent = other.transform;
                texiao.transform.localPosition = new Vector3(0, 0, 0);

                music_manager_elledor_new.CL_EL("_CL_2");
                Debug.Log(texiao.transform.position + "   " + other.gameObject.transform.position);
            }
            else if (music_manager_elledor_new.curren_or_last_gameobject != null)
            {
                Destroy(texiao);
                texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/" + music_manager_elledor_new.curren_or_last_gameobject.name + "_texiao")) as GameObject;
                texiao.transform.position = other.gameObject.transform.position;
            }

        }
    }
}
