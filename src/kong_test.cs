/*
 * Fires the "konglong" trigger on a child Animator once its current base-layer state has played
 * past its full length, both at startup and on each left-button or touch release when no UI object
 * is selected. Music_manager_elledor_new.peiyue is called at startup only if the BG music layer is
 * not playing, and on every accepted release. Texiao_pro spawns an effect prefab at this object's
 * position.
 */
using UnityEngine;
using System.Collections;

public class kong_test : MonoBehaviour {

	public static GameObject TeXiao;

	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame ();
		
		// A normalizedTime above 1 means the current state has run longer than one full cycle, so
		// the trigger is not fired mid-animation.
		if (GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime > 1) {
			GetComponentInChildren<Animator>().SetTrigger("konglong");
		}
		
		if (!AudioMgr.Inst.IsPlaying (AudioMgr.MusicLayer.BG)) {
			music_manager_elledor_new.peiyue ();
		} 
	}

    private void Update()
    {
        if (Input.GetMouseButtonUp(0)) {
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null) {
                Debug.Log("当前触摸在UI上");
            } else {
                if (GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime > 1) {
                    music_manager_elledor_new.peiyue ();
                    GetComponentInChildren<Animator> ().SetTrigger ("konglong");
                }
            }
        }
    }

	public void Texiao_pro()
	{
		 // The static field keeps only the most recent instance; each call overwrites it.
		 TeXiao= (GameObject)Instantiate (Resources.Load("XQ_Resources/XQ_YinYueHui/new_konglong_texiao"));
		TeXiao.transform.position=this.gameObject.transform.position;
	}
}
