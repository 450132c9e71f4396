/*
 * Waits for the target's model clone, attaches a disabled songshu_new behaviour, enables it when
 * the target is shown, and on loss snaps the first child Animator to "New State" and disables it,
 * so songshu_new's Update runs only while the target is tracked.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_songshu : MonoBehaviour
	{
		private GameObject prefab_Model;
	
		public AR_songshu() {}

		System.Collections.IEnumerator Start ()
		{
			do {
				yield return new WaitForEndOfFrame ();
			} while (this.transform.GetChild (0).childCount <= 0);
			
			BTFind btf = new BTFind (this.transform);
			Transform clone = btf.FindByName (this.gameObject.name + "(Clone)", 0);
			
			if (clone != null) {
				prefab_Model = clone.transform.gameObject;
				prefab_Model.AddComponent<songshu_new>();
				// Disabled immediately, so its Update does nothing until the first show.
				prefab_Model.GetComponent<songshu_new>().enabled  =false;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
			}
		}
		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			prefab_Model.GetComponent<songshu_new>().enabled = true;
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if (found == false) {
				if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade ("New State", 0.000f);
				}
				prefab_Model.GetComponent<songshu_new>().enabled = false;
			}
		}
	}
}
