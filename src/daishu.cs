/*
 * Turns taps on the shown model into single "next" Animator pulses, and begins the looping Other2
 * sound on first enable if that layer is idle. Update accepts a tap only when the Other1, BG and
 * Name layers are silent, a tracker target is current or last found, no UI object is selected and
 * the current animation has finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class daishu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
		{
			music_manager_elledor_new.yinxiao("new_success_jiayou",AudioMgr.MusicLayer.Other2,AudioMgr.MusicPlayType.Loop);
		}
	}
	
	// Update is called once per frame
	void Update () {

			if((AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
			   || (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
			   || (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name))
			   || (AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
			   ){
				
			}else{
				if((RalmeVan.DIYTrackerHandle.CurrentFound != null )|| (RalmeVan.DIYTrackerHandle.LastFound != null)){
					// The "(Clone)" suffix is removed, so a clone named A(Clone) matches a target
					// name of A; "new_liebao" is also accepted.
					if ((music_manager_elledor_new.curren_or_last_name == this.gameObject.name.Replace ("(Clone)", string.Empty)) ||
						(music_manager_elledor_new.curren_or_last_name == "new_liebao")) {
						
						
						if (Input.GetMouseButtonDown (0)) { 
//						这个对点击UI物体进行了限制；
							if (EventSystem.current.currentSelectedGameObject != null) {
								Debug.Log ("当前触摸在UI上");
							} else {
								if(this.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f){
									Debug.Log ("当前未点击在UI上");
									this.GetComponentInChildren<Animator> ().SetBool ("next", true);
									
									// Clears the bools two frames later, so the Animator sees a
									// brief pulse rather than a held value.
									StartCoroutine (wait ());
								}
							}
						}
					}
				}
			}
	}
	
	IEnumerator wait(){
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		this.GetComponentInChildren<Animator> ().SetBool ("next", false);
		this.GetComponentInChildren<Animator> ().SetBool ("last", false);
	}
	
}
