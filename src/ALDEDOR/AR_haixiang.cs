/*
 * Waits for the target's model clone, attaches a disabled haixiang behaviour and drives it from
 * the tracker: showing enables it and starts the looping Other2 sound if that layer is silent, and
 * losing disables it and crossfades the first child Animator to "New State".
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_haixiang : MonoBehaviour
	{
		
		private GameObject prefab_Model;


		public AR_haixiang() {
		}
		
		System.Collections.IEnumerator Start ()
		{
			
			
			do {
				yield return new WaitForEndOfFrame ();
			} while (this.transform.GetChild (0).childCount <= 0);
			
				
			BTFind btf = new BTFind (this.transform);
			Transform clone = btf.FindByName (this.gameObject.name + "(Clone)", 0);
			
			if (clone != null) {
				prefab_Model = clone.transform.gameObject;

				prefab_Model.AddComponent<haixiang>();
				prefab_Model.GetComponent<haixiang>().enabled = false;

				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
			}
		}

		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			prefab_Model.GetComponent<haixiang>().enabled = true;
			// haixiang's Start, which first runs on the frame after this enable, checks the same
			// layer, so the guard keeps the loop from being started twice.
			if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
			{
				music_manager_elledor_new.yinxiao("new_success_jiayou",AudioMgr.MusicLayer.Other2,AudioMgr.MusicPlayType.Loop);
			}
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if (found == false) {
				if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade (
						"New State", 0.1f);
				}
				prefab_Model.GetComponent<haixiang>().enabled = false;
			}
		}
	}
}
