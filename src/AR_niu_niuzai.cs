/*
 * When the niu head bone enters this herder's trigger, picks a random win or loss, plays the
 * matching animation and sound, and shows the matching result image.
 */
using UnityEngine;

public class AR_niu_niuzai : MonoBehaviour
{
    int roll;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // Matches the exact name of the other collider.
        if (other.name == "Bip001_HeadNub_Niu")
        {
            //把拨牛角的bixu关闭
            GetComponentInChildren<BoxCollider>().enabled = false;
            //判断成功失败
            roll = Random.Range(0, 2);


            // Random.Range with int arguments excludes its upper bound, so roll is 0 or 1, each
            // with about even chance.
            if (roll == 0)
            {
                //施法成功
                GetComponentInChildren<Animator>().CrossFade("anim3", 0f);
                // Both branches play the same "_CL_1" cue; only the name passed to Win_or_Lost
                // differs.
                music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_1");//成功
                music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Other2);

                AR_niu_UI.niu_win_image.SetActive(true);

            }
            else
            {
                //施法失败
                GetComponentInChildren<Animator>().CrossFade("anim4", 0f);
                music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_1");//失败
                music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Other2);

                AR_niu_UI.niu_lose_image.SetActive(true);
            }

        }
    }
}
