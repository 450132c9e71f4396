/*
 * Advances the model's animation on a tap: when no audio layer is playing, a tracker has found a
 * target and the current name matches this object (without "(Clone)") or is "new_liebao", a click
 * not on UI after the current animation has finished sets the Animator's "next" flag. A coroutine
 * then clears "next" and "last" two frame ends later, so the flag acts as a short pulse.
 */
using UnityEngine;
using System.Collections;
using RalmeVan;
using UnityEngine.EventSystems;

public class SetBool : MonoBehaviour {
	
	void Update () {
		if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Name) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
		{
			if (DIYTrackerHandle.CurrentFound != null|| DIYTrackerHandle.LastFound != null)
			{
				// Unity appends "(Clone)" to instantiated objects; stripping it lets the name
				// match the plain one.
				if (music_manager_elledor_new.curren_or_last_name == gameObject.name.Replace("(Clone)", string.Empty)|| music_manager_elledor_new.curren_or_last_name == "new_liebao")
				{
					if (Input.GetMouseButtonDown(0))
					{
						if (EventSystem.current.currentSelectedGameObject != null)
						{
							Debug.Log("当前触摸在UI上");
						}
						else
						{
							if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
							{
								Debug.Log("当前未点击在UI上");
								GetComponentInChildren<Animator>().SetBool("next", true);
								StartCoroutine(wait());	
							}
						}
					}
				}
			}
		}
	}
	IEnumerator wait()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();//避免在当前模型播放完为0就执行next语句
		GetComponentInChildren<Animator>().SetBool("next", false);
		GetComponentInChildren<Animator>().SetBool("last", false);
	}
}
