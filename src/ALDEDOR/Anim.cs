/*
 * Cross-fades the child Animator to "anim0" on every left click, alternating by click count. On
 * the object named "falao(Clone)", odd clicks show the "bengdai" object and even clicks hide it
 * 1.3 seconds later through wait().
 */
using System.Collections;
using UnityEngine;

namespace ALDEDOR
{ 
    public class Anim : MonoBehaviour
{
    private int Click_Num = 0;
    private GameObject Falao_Bengdai;

    // Use this for initialization
    void Start ()
    {
        Falao_Bengdai = GameObject.Find("bengdai");
    }
	
	// Update is called once per frame
	void Update()
	{
	    int clickNo = -1;
        if (Input.GetMouseButtonDown(0))
		{
            Click_Num++;
            // Click_Num % 2 alternates 1, 0, 1: the first click gives 1 and the second gives 0. On
            // frames without a click clickNo stays -1, so neither branch runs.
            clickNo = Click_Num % 2;
		}
		if (clickNo==1)
		{
            GetComponentInChildren<Animator>().CrossFade("anim0", 0.1f);

            if (gameObject.name=="falao(Clone)")
            {
                Falao_Bengdai.SetActive(true);
            }

            clickNo = -1;
        }
		else if(clickNo==0)
		{
            GetComponentInChildren<Animator>().CrossFade("anim0", 0.1f);
            if (gameObject.name == "falao(Clone)")
            {
                StartCoroutine(wait());

            }
            clickNo = -1;
         }
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(1.3f);
        Falao_Bengdai.SetActive(false);
    }
    }
}
