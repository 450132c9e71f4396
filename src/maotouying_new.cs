/*
 * Finds the "maoTouYing_model" and "To_move" objects, searching under ARCamera when
 * AR_Show.VR_Manager is set and under new_maotouying otherwise, and starts the background music if
 * the BG layer is idle. Each tap not made on a selected UI object, once To_move's current
 * animation has finished, calls peiyue and fires the "maotouying" trigger on the model and "move"
 * on To_move.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class maotouying_new : MonoBehaviour {

	GameObject maotouying_prefab;
	GameObject To_move;//z左边墙上的“to_move”；
	GameObject AR_Camera;
	GameObject AR_maotouying;

	// Use this for initialization
	void Start () {
		AR_Camera = GameObject.Find ("ARCamera");
		AR_maotouying = GameObject.Find ("new_maotouying");
		// Both branches run the same lookups; only the search root differs, so the two objects
		// must exist under whichever root the mode selects.
		if (AR_Show.VR_Manager == true) {

			BTFind btf = new BTFind (AR_Camera.transform);
			
			Transform maotouying_Model = btf.FindByName ("maoTouYing_model", 0);
			
			if (maotouying_Model != null) {
				maotouying_prefab = maotouying_Model.transform.gameObject;
			}
			
			Transform to_move = btf.FindByName ("To_move", 0);
			
			if (to_move != null) {
				To_move = to_move.transform.gameObject;
			}
		} else {
			BTFind btf = new BTFind (AR_maotouying.transform);
			
			Transform maotouying_Model = btf.FindByName ("maoTouYing_model", 0);
			
			if (maotouying_Model != null) {
				maotouying_prefab = maotouying_Model.transform.gameObject;
			}
			
			Transform to_move = btf.FindByName ("To_move", 0);
			
			if (to_move != null) {
				To_move = to_move.transform.gameObject;
			}		
		}
		//开始的时候判断音频管理器是否有音乐正在播放
		if (!AudioMgr.Inst.IsPlaying (AudioMgr.MusicLayer.BG)) {
			music_manager_elledor_new.peiyue ();
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) { 
			if (EventSystem.current.currentSelectedGameObject != null) {
				Debug.Log ("当前触摸在UI上");
			} else {

				// If To_move has its own Animator, GetComponentInChildren returns it, which is the
				// same one that receives "move".
				if(To_move.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f){
					music_manager_elledor_new.peiyue ();
					maotouying_prefab.GetComponentInChildren<Animator> ().SetTrigger ("maotouying");
					To_move.GetComponent<Animator> ().SetTrigger ("move");
				}
			}
		}
	}
	/// <summary>
	/// Stops the background music layer when the owl is destroyed.
	/// </summary>
	void OnDestroy(){
		if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
		{
			AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.BG);
		}
	}
}
