/*
 * Runs a whack-a-mole turn. Start waits one frame, then takes the hammer and six anchor positions
 * from tuboshu_add. Every 2 seconds Update jumps this object to a random anchor. The hammer
 * follows the pointer over "tile" or "songshu" hits, and a click swings it. A "songshu" hit spawns
 * an effect and a hit sound; other hits clear Other1 and play a miss sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class tuboshu_test : MonoBehaviour {
    private GameObject chuizi;
    private float chuzi_speed = .2f;
    private Vector3[] tuboshu_position = new Vector3[6];
    private float height = 1;
    private float change_time;
    private float X_zhou;
    private GameObject texiao;
   
    // Use this for initialization
    private IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        chuizi = tuboshu_add.chuizi_add;
        for (int i=0;i<6;i++)
        {
            tuboshu_position[i] = tuboshu_add.objs_pos[i].transform.position;
        }
        
	}

    private void Update()
    {
        // Positions are re-read every frame so the jump targets follow the anchors if they move.
        for(int i=0;i<6;i++)
        {
            tuboshu_position[i] = tuboshu_add.objs_pos[i].transform.position;
        }
        change_time += Time.deltaTime;
        // change_time is reset to 0 rather than reduced by 2, so 2.03 seconds becomes 0 and each
        // interval runs a little over 2 seconds. Random.Range(0, 6) can pick the current slot
        // again.
        if(change_time>=2)
        {
            int index = Random.Range(0, 6);
            this.transform.position = tuboshu_position[index];
            change_time = 0;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // chuizi stays null until Start's delayed assignment, so no input is handled in the first
        // frame.
        if (chuizi != null && Physics.Raycast(ray, out hit))
        {
            if (hit.transform.gameObject.tag == "tile"|| hit.transform.gameObject.tag == "songshu")
            {
                chuizi.transform.eulerAngles = hit.transform.eulerAngles;
                // The hammer glides over 0.1 seconds to the hit point at a fixed world height of
                // 1.
                iTween.MoveUpdate(chuizi, new Vector3(hit.point.x+X_zhou, height, hit.point.z), 0.1f);
                if (Input.GetMouseButtonDown(0))//点击就打击
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                    else
                    {
                        // The swing to x = -80 takes chuzi_speed (0.2 seconds). wait() starts the
                        // return to 0 after that same delay.
                        iTween.RotateTo(chuizi, iTween.Hash("x", -80, "time", chuzi_speed, "easetype", iTween.EaseType.easeInBack));
                        StartCoroutine(wait());
                        if (hit.transform.gameObject.tag == "songshu")
                        {
                            texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_DaMaoXian/tuboshu_texiao"));//土拨鼠特效
                            texiao.transform.position = hit.transform.gameObject.transform.position + new Vector3(0, 1, 0);
                            music_manager_elledor_new.CL_EL("_CL_1",AudioMgr.MusicLayer.Other1,AudioMgr.MusicPlayType.Skip);
                        }
                        else
                        {
                            // A miss clears layer Other1 before the miss sound plays on Other2.
                            AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Other1);
                            music_manager_elledor_new.CL_EL("_CL_0", AudioMgr.MusicLayer.Other2, AudioMgr.MusicPlayType.Skip);
                        }
                        music_manager_elledor_new.yinxiao();
                    }
                   
                }
                
            }
        }
    }
    private IEnumerator wait()
    {
        yield return new WaitForSeconds(chuzi_speed);
        iTween.RotateTo(chuizi, iTween.Hash("x", 0, "time", .3f, "easetype", iTween.EaseType.easeInBack));
    }
}
