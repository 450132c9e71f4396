/*
 * Waits for the target's model clone, attaches a disabled SetBool component, and on each show
 * snaps the animation to "New State" and calls CL_EL with "_CL_0"; tracking loss is not handled.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_huanxiong : MonoBehaviour
	{
		private GameObject prefab_Model;

		public AR_huanxiong() {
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
				
				
				prefab_Model.AddComponent<SetBool> ();
				prefab_Model.GetComponent<SetBool> ().enabled = false;
				
				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
			}
		}
		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			if (this.GetComponentInChildren<Animator> () != null) {
				// A zero duration makes the crossfade an immediate switch, so the model restarts
				// without blending.
				this.GetComponentInChildren<Animator> ().CrossFade ("New State", 0.000f);
			}
			music_manager_elledor_new.CL_EL("_CL_0");
		}
	}
}
