/*
 * Waits for the target's model clone, adds a disabled daxiang behaviour to it, and ties that
 * behaviour to the tracker: showing enables it, losing disables it, and both events crossfade the
 * first child Animator back to "anim0" so each appearance begins from the same state.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_daxiang : MonoBehaviour
	{
		private GameObject prefab_Model;

		public AR_daxiang() {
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
				
				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;

				prefab_Model.AddComponent<daxiang>();
				// Disabled here, so daxiang's Start, which begins the looping Introduce sound,
				// runs only on the first show.
				prefab_Model.GetComponent<daxiang>().enabled = false;
			}
		}

		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			if (this.GetComponentInChildren<Animator> () != null) {
				this.GetComponentInChildren<Animator> ().CrossFade ("anim0", 0.1f);
			}
			prefab_Model.GetComponent<daxiang>().enabled = true;
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if(found == false){
				if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade ("anim0", 0.1f);
				}
				prefab_Model.GetComponent<daxiang>().enabled = false;
			}
		}
	}
}
