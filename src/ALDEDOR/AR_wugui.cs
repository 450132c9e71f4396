/*
 * Waits for the target's model clone and attaches a disabled wugui_paodao behaviour. Each show
 * enables it, instantiates the "XQ_Resources/paodao" prefab as a child of the model, calls CL_EL
 * with "_CL_0" and crossfades to "anim0". Each loss disables the behaviour and destroys the
 * spawned object.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_wugui : MonoBehaviour
	{
		
		private GameObject prefab_Model;

		private GameObject paodao;

		public AR_wugui() {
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

				prefab_Model.AddComponent<wugui_paodao>();
				prefab_Model.GetComponent<wugui_paodao>().enabled = false;

				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
			}
		}
		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			if (prefab_Model.GetComponent<wugui_paodao> () != null) {
				prefab_Model.GetComponent<wugui_paodao>().enabled = true;
			}
			paodao = (GameObject)GameObject.Instantiate (Resources.Load ("XQ_Resources/paodao"));
			// Parenting to the model makes the spawned object follow the tracked model's
			// transform.
			paodao.transform.parent = prefab_Model.transform;
			music_manager_elledor_new.CL_EL("_CL_0");
			this.GetComponentInChildren<Animator> ().CrossFade ("anim0", 0.1f);
		}

		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if (found == false) {
				if (prefab_Model.GetComponent<wugui_paodao> () != null) {
					prefab_Model.GetComponent<wugui_paodao>().enabled = false;
				}
				// paodao is null until the first show, so a loss before any show skips the
				// destroy.
				if (paodao != null) {
					GameObject.Destroy(paodao);
				}
			}
		}
	}
}
