/*
 * When a collider named like co_game enters this trigger, an effect is spawned on it, the sign is
 * shown and a sound plays. A collider named xiong_Old hides the sign again, and the sign is also
 * hidden once the first frame ends.
 */
using UnityEngine;
using System.Collections;

public class ElleDor_XiongDa_texiao : MonoBehaviour {

    public static AudioClip xiong_yinxiao;

    public static GameObject paizi;

    public static GameObject Texiao;
    public static GameObject co_game;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (paizi != null)
        {
            Debug.Log(paizi.name);
            paizi.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // co_game must be set before any trigger event fires, because its name is read without a
        // null check.
        if (other.name == co_game.name)
        {
            Texiao = (GameObject)GameObject.Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/new_xiongda_texiao"));

            Texiao.transform.position = other.gameObject.transform.position; ;

            Texiao.transform.parent = other.transform;

            if (paizi!=null)
            {
                paizi.SetActive(true);
            }

            music_manager_elledor_new.yinxiao();
        }

        else if (other.name == "xiong_Old"&&paizi !=null)
        {
            paizi.SetActive(false);
        }
    }
}
