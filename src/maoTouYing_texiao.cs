/*
 * Spawns an owl effect on any trigger entry and parents it to the collider so it follows.
 */
using UnityEngine;

public class maoTouYing_texiao : MonoBehaviour {

	public static GameObject Texiao;

	void OnTriggerEnter(Collider other)
	{
		Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_YinYueHui/new_maotouying_texiao")) as GameObject;
		Texiao.transform.position = other.transform.position;
		Texiao.transform.parent = other.transform;
	}
}
