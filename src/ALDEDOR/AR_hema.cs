/*
 * Waits for the target's model clone, attaches a disabled SetBool component, and on the lost event
 * crossfades the first child Animator back to "New State" over 0.1 seconds; no show handler is
 * registered.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_hema : MonoBehaviour
	{
		private GameObject prefab_Model;
	
		public AR_hema() {
		}

		System.Collections.IEnumerator Start ()
		{	
			// The model's arrival is detected by the first child gaining a child, checked once per
			// frame.
			do {
				yield return new WaitForEndOfFrame ();
			} while (this.transform.GetChild (0).childCount <= 0);
			
			BTFind btf = new BTFind (this.transform);
			Transform clone = btf.FindByName (this.gameObject.name + "(Clone)", 0);
			
			if (clone != null) {
				prefab_Model = clone.transform.gameObject;
				
				
				prefab_Model.AddComponent<SetBool> ();
				prefab_Model.GetComponent<SetBool> ().enabled = false;
				
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
			}
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if(found == false)
			{		if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade ("New State", 0.1f);
				}
			}
		}
	}
}
