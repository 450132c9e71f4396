/*
 * Reveals the qian object some time after a tap. Start finds qian scene-wide one frame in and
 * shrinks it to a near-zero scale. Each accepted tap briefly sets the next flag and, after 4
 * seconds, scales qian up to its shown size. Lingyang_Button shrinks it again.
 */
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;

public class lingyang : MonoBehaviour
{
    public static GameObject lingyang_qian;
    Sprite[] yang_texture = new Sprite[5];
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        // GameObject.Find sees only active objects, so qian must be active by this frame or
        // lingyang_qian stays null.
        lingyang_qian = GameObject.Find("qian");
        lingyang_qian.transform.localScale = new Vector3(0.0001f, 0.00001f, 0.00001f);
        for (int i = 0; i < 5; i++)
        {
            yang_texture[i] = Resources.Load("Texture/Lingyang/zhuqian" + i, typeof(Sprite)) as Sprite;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
        {
            //检查当前触摸是否处于UI上
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                Debug.Log("当前触摸在UI上");
            }
            else
            {
                if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
                {
                    GetComponentInChildren<Animator>().SetBool("next", true);
                    StartCoroutine(wait_new());
                    // Each accepted tap starts another 4-second wait and none are stopped, so
                    // every quick repeated tap rescales qian when its own delay ends.
                    StartCoroutine(wait());
                }
            }
            
        }
    }
    /// <summary>
    /// The method is static, so it touches only the static lingyang_qian; it still runs on this
    /// instance through StartCoroutine.
    /// </summary>
    public static IEnumerator wait()
    {
        yield return new WaitForSeconds(4.0f);
        lingyang_qian.transform.localScale = new Vector3(0.05f, 0.01f, 0.6f);
    }
    IEnumerator wait_new()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Animator>().SetBool("next", false);
        GetComponentInChildren<Animator>().SetBool("last", false);
    }
    private void Lingyang_Button()
    {
        lingyang_qian.transform.localScale = new Vector3(0.0001f, 0.00001f, 0.00001f);
    }
}
