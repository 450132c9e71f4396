/*
 * Hides the "ma_niuzai_qiang" mesh at start. When a collider named "Bip001 L Toe001" enters, it
 * pulses the animator's "next" bool for 0.1 seconds and spawns an effect on that collider.
 */
using System.Collections;
using UnityEngine;

public class ma_niuzai : MonoBehaviour
{

    private GameObject qiang;
    private GameObject Texiao;
    // Use this for initialization
    void Start ()
    {
        BTFind btf = new BTFind(transform);
        Transform qiang_transform = btf.FindByName("ma_niuzai_qiang", MatchCondition.Equals);
        if (qiang_transform != null)
        {
            qiang = qiang_transform.gameObject;
             qiang.GetComponent<MeshRenderer>().enabled = false;
        }

    }
	private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.name);
        if(other.name== "Bip001 L Toe001")
        {
            GetComponentInChildren<Animator>().SetBool("next", true);
            Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/mA_texiao"));
            Texiao.transform.position = other.transform.position;
            // Parented to the toe so the effect follows it.
            Texiao.transform.parent = other.transform;
            StartCoroutine(wait());
        }

    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Animator>().SetBool("next", false);
    }
}
