/*
 * On start, instantiates every prefab found in four Resources folders, parents each copy under the
 * scene object named after the prefab plus _1, and adds Move1 to it.
 */
using UnityEngine;

public class resource_load : MonoBehaviour
{
    public static string[] names;
    void Start()
    {
        res_Load("XQ_AR/elledor");
        res_Load("XQ_AR/yundonghui");
        res_Load("XQ_AR/yinyuejie");
        res_Load("XQ_AR/damaoxian");
    }

    /// <summary>  
    /// 加载(Resources/res_path)下的所有资源模型，并进行格式处理。
    /// </summary>
    private void res_Load(string re_path)
    {
        // The arrays have ten slots, so each folder may hold at most ten prefabs. names is static
        // and reassigned on each call, so after Start it holds only the last folder's paths.
        GameObject[] gameobjects = new GameObject[10];
        string[] type_damaoxian = new string[10];
        names = new string[10];


        //从后台或本地读取到程序的运行积木(gameObject)数
        GameObject[] res_models = Resources.LoadAll<GameObject>(re_path);
        for (int i = 0; i < res_models.Length; i++)
        {
            //生成预制
            names[i] = re_path + "/" + res_models[i].name;
            gameobjects[i] = (GameObject)Object.Instantiate(Resources.Load(names[i]));
            // Cuts the name before its first parenthesis: dino(Clone) becomes dino, and the parent
            // looked up is dino_1.
            type_damaoxian[i] = gameobjects[i].name.Substring(0, gameobjects[i].name.IndexOf('('));//原文：哆波啦(Clone) 的下标index  第1位
            Debug.Log(type_damaoxian[i]);
            //将生成的预制,设定为目标图的子集,并加载
            gameobjects[i].transform.parent = GameObject.Find(type_damaoxian[i] + "_1").transform;
            gameobjects[i].AddComponent<Move1>();
        }
    }
}
