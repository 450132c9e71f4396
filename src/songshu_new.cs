/*
 * Every frame passes this object and the state names "anim0" and "anim1" to
 * music_manager_elledor_new.Update_MouseDown_OnlyAnim.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class songshu_new : MonoBehaviour {
	string[] S_anim = new string[2];

	void Start () {
		S_anim [0] = "anim0";
		S_anim [1] = "anim1";
	}

	// Update is called once per frame
	void Update () {
		music_manager_elledor_new.Update_MouseDown_OnlyAnim (this.gameObject,S_anim);
	}
}
