/*
 * On start, finds Cube_test and logs its child count and the name of each child.
 */
using UnityEngine;

//Transform与GameObject之间的转换（我遇到使用Gameobject时必须用gameobject.transform来访问每个物体，还不如直接读取Transform）

//Transform中有transform.childCount属性，该属性是int型，表示其子物体的数量

//对于任何一个变换组件gameObject，我们可以使用foreach循环遍历子物体

//我们必须先将Cube_test这个物体的变换组件传到test中，然后才能遍历

public class get_screen_chirdren : MonoBehaviour
{
    GameObject test;

    void Start()
    {
        test = GameObject.Find("Cube_test");
        Debug.Log(test.gameObject.transform.childCount);
        // Enumerating a Transform yields only direct children, so grandchildren are not logged.
        foreach (Transform trans in test.gameObject.transform)//遍历test下的子物体
        {
            Debug.Log(trans.name);//打印出该子物体的名称

        }

    }

    void Update()
    {

    }
}
