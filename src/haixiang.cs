/*
 * Converts taps on the visible model into brief "next" Animator pulses and starts the looping
 * Other2 sound on first enable when that layer is silent. Taps are ignored while Other1, BG or
 * Name plays, when no tracker target is current or last found, when the target name matches
 * neither this object's name nor "new_liebao", while a UI object is selected, or before the
 * current animation finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class haixiang : MonoBehaviour {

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
				if ((music_manager_elledor_new.curren_or_last_name == this.gameObject.name.Replace ("(Clone)", string.Empty)) ||
					(music_manager_elledor_new.curren_or_last_name == "new_liebao")) {
					
					
					if (Input.GetMouseButtonDown (0)) { 
						//						这个对点击UI物体进行了限制；
						if (EventSystem.current.currentSelectedGameObject != null) {
							Debug.Log ("当前触摸在UI上");
						} else {
							// normalizedTime above 1 means the current state has played through
							// once, so taps made during an animation are dropped.
							if(this.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f){
								Debug.Log ("当前未点击在UI上");
								this.GetComponentInChildren<Animator> ().SetBool ("next", true);
								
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
