/*
 * On a click that does not land on selected UI, spawns the current tracked target's effect at this
 * object and restarts a relocation loop. That loop moves the object among the four "Pos" markers,
 * spawning the effect again each time.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;

public class KonglOng : MonoBehaviour {
    public static bool isShowed;
    public static GameObject TeXiao = null;
    private GameObject[] Pos = new GameObject[4];
    // Use this for initialization
    void Start () {
        Pos[0] = GameObject.Find("Pos1");
        Pos[1] = GameObject.Find("Pos2");
        Pos[2] = GameObject.Find("Pos3");
        Pos[3] = GameObject.Find("Pos4");
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))//点击孔灵鬼屏幕位置的特效  
        {
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                Debug.Log("当前触摸在UI上");
            }
            else
            {
                // The path appends the tracked target's name and "_texiao". For example, a target
                // named "abc" loads "XQ_Resources/XQ_YinYueHui/abc_texiao".
                TeXiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/"+DIYTrackerHandle.CurrentFound.name+"_texiao"));//点击特效  
                TeXiao.transform.position = gameObject.transform.position;
                // Stopping first keeps a single relocation loop running; otherwise each click
                // would add another.
                StopAllCoroutines();
                StartCoroutine(wait());
            }          
        }
    }
    //孔灵鬼每隔几秒随机出现在4个位置
    IEnumerator wait()
    {
        if (DIYTrackerHandle.CurrentFound.gameObject != null)
        {
            yield return new WaitForSeconds(5);
            // Random.Range(0, 4) gives 0 to 3, one per marker. If it matches the current spot, one
            // more roll is used as is.
            int index = Random.Range(0, 4);
            if (gameObject.transform.position == Pos[index].transform.position)
            {
                int newIndex = Random.Range(0, 4);
                gameObject.transform.position = Pos[newIndex].transform.position;
                TeXiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + DIYTrackerHandle.CurrentFound.name + "_texiao"));//孔灵鬼出现特效
            }
            else
            {
                gameObject.transform.position = Pos[index].transform.position;
                TeXiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/" + DIYTrackerHandle.CurrentFound.name + "_texiao"));//孔灵鬼出现特效
            }
            // One cycle is a 5-second wait, a move and a 1-second wait, then a fresh copy of the
            // loop starts. The tracked-object check is repeated at the top of each cycle.
            yield return new WaitForSeconds(1);
            StartCoroutine(wait());
        }
        
    }
}
