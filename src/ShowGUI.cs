/*
 * Model viewer: on start it collects every prefab under "XQ_Show" into ShowGUI.names, then
 * Last_Button and Next_Button destroy the shown model and load the neighbouring one through
 * CacheLoader, with Show supplying the path.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGUI : MonoBehaviour {
    private GameObject cur;
    //显示名字列表，从文件加载导入进去
    public static string[] names;
    void Start () {
        GameObject[] objs = Resources.LoadAll<GameObject>("XQ_Show");
        names = new string[objs.Length];
        for (int i = 0; i < objs.Length;i++)
        {
            names[i] = "XQ_Show/" + objs[i].name;
        }
		// The first model shown comes from GetLast, so from index 0 it wraps to the final slot.
		StartCoroutine(CacheLoader.GetInstance().Load(Show.GetInstance().GetLast(),  CacheLoader.LoadType.Resources, delegate(object obj) {
			// The loaded asset is instantiated, so the cached prefab itself is never destroyed.
			cur = (Instantiate(obj as UnityEngine.Object) as GameObject);
		}));

	}

	public void Last_Button()
	{
		Destroy(cur);

		StartCoroutine(CacheLoader.GetInstance().Load(Show.GetInstance().GetLast(), CacheLoader.LoadType.Resources, delegate(object obj) {
			cur = (Instantiate(obj as UnityEngine.Object) as GameObject);
		}));

		// Runs right after the load is started, before the coroutine's end-of-frame wait
		// completes.
		Resources.UnloadUnusedAssets();
	}

	public void Next_Button()
	{
		Destroy(cur);

		StartCoroutine(CacheLoader.GetInstance().Load(Show.GetInstance().GetNext(), CacheLoader.LoadType.Resources, delegate(object obj) {
			cur = (Instantiate(obj as UnityEngine.Object) as GameObject);
		}));

		Resources.UnloadUnusedAssets();
	}
	
	
}
