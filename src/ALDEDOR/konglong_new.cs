/*
 * Moves this object through three of four marker positions in random order, spawning an effect
 * prefab at each. It repeats the round on a click or when AR_konglong.isshowed is set. Start finds
 * the markers, records their positions once and runs the first round. Update starts further rounds
 * only while isplay is false, and wait() walks a round and clears isplay at its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
namespace ALDEDOR
{
    public class konglong_new : MonoBehaviour
    {
        public GameObject[] KL_pos = new GameObject[4];//孔隆会出现的位置；
        GameObject AR_Camera;
        GameObject AR_konglong_odj;

        Transform[] po = new Transform[4];
        List<Vector3> List_position = new List<Vector3>();//存储孔隆位置的数组//孔隆位置的乱序数组

        List<int> ListName = new List<int>();
        bool isplay;//控制孔隆只会跟随点击播放一次
        int Num;
        public static GameObject TeXiao;//特效存储
        IEnumerator Start()
        {
            AR_Camera = GameObject.Find("ARCamera");
            AR_konglong_odj = GameObject.Find("new_konglong");
            if (AR_Show.VR_Manager)
            {
                // Looks for konglong_pos0 to konglong_pos3 under ARCamera when AR_Show.VR_Manager
                // is set and under new_konglong otherwise; a marker that isn't found leaves
                // whatever KL_pos already holds at that index.
                BTFind btf = new BTFind(AR_Camera.transform);
                for (int i = 0; i < 4; i++)
                {
                    po[i] = btf.FindByName("konglong_pos" + i.ToString(), 0);
                    if (po[i] != null)
                        KL_pos[i] = po[i].gameObject;
                }
            }
            else
            {
                BTFind btf = new BTFind(AR_konglong_odj.transform);
                for (int i = 0; i < 4; i++)
                {
                    po[i] = btf.FindByName("konglong_pos" + i.ToString(), 0);
                    if (po[i] != null)
                        KL_pos[i] = po[i].gameObject;
                }
            }

            yield return new WaitForEndOfFrame();
            ListName.Add(0);
            ListName.Add(1);
            ListName.Add(2);
            ListName.Add(3);

            for (int i = 0; i < 4; i++)
            {
                // Positions are captured once, so moving the markers later does not change where
                // rounds go; all four KL_pos entries must be set by this point.
                List_position.Add(KL_pos[i].transform.position);
            }

            GetComponentInChildren<Animator>().SetBool("next", true);
            ListName.Sort(RandName);

            isplay = true;
            StartCoroutine(wait());
            AR_konglong.isshowed = false;
        }//获得的出现孔隆的物体坐标//跟随设计目标物体而自动出现
        void Update()
        {
            if (!isplay)//如果不是正在播放，则点击后会出现一次特效
            {
                if (Input.GetMouseButtonDown(0) || AR_konglong.isshowed)//点击后播放一次
                {
                    // While a UI element is selected, a click starts no round and only the log is
                    // written.
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        Debug.Log("当前触摸在UI上");
                    }
                    else
                    {
                        GetComponentInChildren<Animator>().SetBool("next", true);
                        ListName.Sort(RandName);
                        isplay = true;
                        StartCoroutine(wait());
                    }
                }//从下一段代码返回，触发了开始延时操作，返回isplay=false;继续开始Update播放,可以重复触发直接延时操作
            }
        }
        IEnumerator wait()
        {
            // Raises next for 0.1 s, then visits ListName[0] to ListName[2], so the fourth index
            // is never used. Waits of 5, 5 and 4.5 s make a round last about 14.6 s before clicks
            // work again.
            yield return new WaitForSeconds(0.1f);
            GetComponentInChildren<Animator>().SetBool("next", false);
            //播放一个孔隆,移动到指定位置
            this.transform.position = List_position[ListName[0]];
            produce();
            yield return new WaitForSeconds(5f);
            //播放下一个孔隆
            this.transform.position = List_position[ListName[1]];
            produce();
            yield return new WaitForSeconds(5f);
            //播放下一个孔隆
            this.transform.position = List_position[ListName[2]];
            produce();
            yield return new WaitForSeconds(4.5f);//剩余时间播放

            isplay = false;//播放结束恢复点击特效
            AR_konglong.isshowed = false;
        }
        /// <summary>
        /// Returns -1 or 0 at random, because the integer Random.Range excludes its upper bound; as
        /// a Sort comparer it leaves the four indices in an unpredictable order.
        /// </summary>
        int RandName(int a1, int a2)
        {
            return Random.Range(-1 , 1);
        }
        /// <summary>
        /// 特效生产程序
        /// </summary>
        private void produce()
        {

            // Skipped when no music object is current. Otherwise it loads
            // XQ_Resources/XQ_YinYueHui/<name>_texiao, and TeXiao keeps only the latest instance.
            if (music_manager_elledor_new.curren_or_last_gameobject != null)
            {
                TeXiao = (GameObject)Object.Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + music_manager_elledor_new.curren_or_last_gameobject.name + "_texiao"));
                TeXiao.transform.position = this.gameObject.transform.position;
            }
        }
    }
}
