/*
 * Locates the target's model clone and a "tihu_Up" object under this transform, then drives the
 * tihu_new behaviour already on the model: showing plays "anim1" on tihu_Up and enables it, and
 * losing resets the first child Animator, disables it and destroys tihu_new.texiao.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_tihu : MonoBehaviour
	{
		
		/// <summary>
		/// Static, so it is shared by every AR_tihu and holds the clone found by the latest Start.
		/// </summary>
		public static GameObject prefab_Model;

		private GameObject tihu_up;
	
		public AR_tihu() {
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
				// tihu_new is not added here; it must already exist on the model or one of its
				// descendants.
				prefab_Model.GetComponentInChildren<tihu_new>().enabled = false;
			}

			Transform up = btf.FindByName ("tihu_Up", 0);
			if (up != null) {
				tihu_up = up.gameObject;
			}
		}
		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
	
			tihu_up.GetComponentInChildren<Animator> ().CrossFade( "anim1",0.0f);
			prefab_Model.GetComponentInChildren<tihu_new>().enabled = true;
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if (found == false) {
				if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade ("New State", 0.1f);
				}
				prefab_Model.GetComponentInChildren<tihu_new>().enabled = false;
				GameObject.Destroy(tihu_new.texiao);
			}
		}
	}
}
