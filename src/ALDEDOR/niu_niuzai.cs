/*
 * Cowboy side of the bull round. Start stores the "DD_niuzai" object in the static niuzai_new,
 * which niu_niu uses. When the collider "Bip001_HeadNub_Niu" enters, a random roll picks "anim3"
 * with a success sound or "anim4" with a failure sound. One second later wait() restores niu_niu's
 * buttons and shows a result image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ALDEDOR
{ 
    public class niu_niuzai : MonoBehaviour
{
    public static GameObject niuzai_new;
    int x = -1;//牛仔出拳动作图
    // Use this for initialization
    void Start ()
    {
        BTFind btf = new BTFind(transform);
        Transform niuzai = btf.FindByName("DD_niuzai", MatchCondition.Equals);
        if (niuzai != null)
        {
            niuzai_new = niuzai.gameObject;
        }
    }
	
	
	void OnTriggerEnter(Collider other)
	{ 
		if (other.name.Equals("Bip001_HeadNub_Niu"))
        {
            // Disabled on the first contact so one round triggers once. niu_niu re-enables it on
            // the next button press.
            GetComponentInChildren<BoxCollider>().enabled = false;
            //随机数做区分，是胜利还是失败
            x= Random.Range(0, 2);//0=Out 1=IN
            if (x == 0)
            {
                GetComponentInChildren<Animator>().CrossFade("anim3",0f);
                    music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Other2);

            }
            else
            {
                GetComponentInChildren<Animator>().CrossFade("anim4", 0f);
            }
                StartCoroutine(wait());
                music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_1");
                if (x != 0) music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Other2);
                niuzai_new.GetComponentInChildren<BoxCollider>().enabled = false;
        }
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(1f);

        if (niu_niu.Win_button != null)
        {
            niu_niu.Win_button.SetActive(true);
            niu_niu.Win_button.GetComponent<Button>().enabled = true;
        }
        if (niu_niu.Lost_button != null)
        {
            niu_niu.Lost_button.SetActive(true);
            niu_niu.Lost_button.GetComponent<Button>().enabled = true;
        }
        // The result table is: x 0 with Win pressed shows You_win; x 0 with Lost shows You_lose; x
        // 1 with Win shows You_lose; x 1 with Lost shows You_win.
        if (x == 0)
        {
            if (niu_niu.is_niuzai_Win)
            {
                niu_niu.You_win.GetComponent<Image>().enabled = true;

            }
            else
            {
                niu_niu.You_lose.GetComponent<Image>().enabled = true;
            }

        }
        else
        {
            if (niu_niu.is_niuzai_Win)
            {
                niu_niu.You_lose.GetComponent<Image>().enabled = true;

            }
            else
            {
                niu_niu.You_win.GetComponent<Image>().enabled = true;
            }
        }
    }
}
}
