/*
 * Waits for the target's model clone and attaches disabled SetBool and zhangyu components. Showing
 * reveals AR_Show.haoZhu_Image when it exists and enables zhangyu. Losing destroys zhangyu.Texiao,
 * hides the image and disables zhangyu again. SetBool stays disabled throughout.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_zhangyu : MonoBehaviour
	{
		private GameObject prefab_Model;
	
		public AR_zhangyu() {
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

				prefab_Model.AddComponent<zhangyu> ();
				prefab_Model.GetComponent<zhangyu> ().enabled = false;
				// Handlers are subscribed only when the clone was found, so prefab_Model is set
				// whenever they run.
				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
			}
		}
		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			// The shared image is optional, so both handlers null-check it before toggling it.
			if(AR_Show.haoZhu_Image!=null){
				AR_Show.haoZhu_Image.SetActive(true);
			}
			prefab_Model.GetComponent<zhangyu>().enabled = true;
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if(found == false){
				GameObject.Destroy (zhangyu.Texiao);
				if(AR_Show.haoZhu_Image!=null){
					AR_Show.haoZhu_Image.SetActive(false);
				}
				prefab_Model.GetComponent<zhangyu>().enabled = false;
			}
		}
	}
}
