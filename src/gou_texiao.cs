/*
 * Spawns one of two dog effects at a collider's position depending on its name, and plays
 * music_manager_elledor_new.yinxiao() on every trigger entry, matched or not.
 */
using UnityEngine;

public class gou_texiao : MonoBehaviour {

	/// <summary>
	/// Refers only to the latest spawned effect.
	/// </summary>
	public static GameObject Texiao;

	void OnTriggerEnter(Collider other)
	{
		if (other.name == "gou_Box001" || other.name == "gou_Object003")
		{
            Debug.Log(other.name + "   first");
			Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/gou_texiao_one")) as GameObject;
			Texiao.transform.position = other.gameObject.transform.position;
		}
		else if (other.name == "Bone004")
        {
            Debug.Log(other.name  +  "  second");
            Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/gou_texiao_two")) as GameObject;
			Texiao.transform.position = other.gameObject.transform.position;
		}
        music_manager_elledor_new.yinxiao();
    }
}
