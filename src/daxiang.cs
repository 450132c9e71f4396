/*
 * Plays the looping Introduce sound on first enable. Each tap counts only while Other1, Other2 and
 * BG are silent, curren_or_last_gameobject is set, no UI object is selected and the current
 * animation has finished. A counted tap stops the Introduce loop and picks outcome 0 or 1, then
 * calls CL_EL and yinxiao and crossfades to "anim1" or "anim2". Outcome 1 reports Failure on
 * Other2 and outcome 0 reports Success.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class daxiang : MonoBehaviour {
	int x;
	string[] anim = {"anim1","anim2"};
	/// <summary>
	/// -1 means no tap has been handled yet, so the first draw is kept as it is.
	/// </summary>
	int old_num = -1;

	// Use this for initialization
	void Start () {
		music_manager_elledor_new.yinxiao("new_daxiang_yinxiao",AudioMgr.MusicLayer.Introduce,AudioMgr.MusicPlayType.Loop);
	}
	
	// Update is called once per frame
	void Update () {
			if(!(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1))
			   && !(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
			   && !(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
			   && (music_manager_elledor_new.curren_or_last_gameobject != null)
			   ){
				if(this.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f){
					if (Input.GetMouseButtonDown (0)) { 
						if (EventSystem.current.currentSelectedGameObject != null) {
							Debug.Log ("当前触摸在UI上");
						} else {
							if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Introduce))
							{
								AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Introduce);
							}
							// Int bounds give 0 or 1. After the first tap the results alternate:
							// with old_num 1, a draw of 1 is flipped to 0, and a draw of 0 already
							// differs, so both become 0.
							x = UnityEngine.Random.Range (0,2);
							if(old_num == -1){
								old_num = x;
							}else{
								Debug.Log (old_num + "   " + x);
								if(old_num == x){
									if(old_num == 1){
										x = 0;
										old_num = 0;
									}else{
										x = 1;
										old_num = 1;
									}
								}else{
									old_num = x;
								}
							}
							music_manager_elledor_new.CL_EL ("_CL_" + x.ToString ());
							music_manager_elledor_new.yinxiao ();
							this.GetComponentInChildren<Animator> ().CrossFade (anim [x],0.0f);
							if(x == 1){
								music_manager_elledor_new.Win_or_Lost("Failure",AudioMgr.MusicLayer.Other2);
							}else{
								music_manager_elledor_new.Win_or_Lost("Success",AudioMgr.MusicLayer.Other2);
							}
						}
					}
				}
			}

	}
}
