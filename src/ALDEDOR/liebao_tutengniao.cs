/*
 * Switches which of two AR_liebao meshes is visible based on the collider that enters this
 * trigger. Rou_Box001 shows rou, hides liebao_rou and calls CL_EL with _CL; tai_Object001 reverses
 * the visibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALDEDOR
{
    public class liebao_tutengniao : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if(other.name == "Rou_Box001")
            {
                AR_liebao.rou.GetComponent<MeshRenderer>().enabled = true;
                AR_liebao.liebao_rou.GetComponent<MeshRenderer>().enabled = false;
                music_manager_elledor_new.CL_EL("_CL");
            }
            else if(other.name == "tai_Object001")
            {
                AR_liebao.rou.GetComponent<MeshRenderer>().enabled = false;
                AR_liebao.liebao_rou.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }
}
