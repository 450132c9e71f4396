/*
 * Waits for the target's model clone and attaches a disabled SetBool component; only the lost
 * event is handled, which crossfades the animation to "anim2" and destroys the object held in
 * YunDongHui_texiao.Texiao.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_eyu : MonoBehaviour
	{
		
		private GameObject prefab_Model;

		public AR_eyu() {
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
				// Nothing in this class enables this component again.
				prefab_Model.GetComponent<SetBool> ().enabled = false;
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
			}
		}
		void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
			if(found == false)
			{
				if (this.GetComponentInChildren<Animator> () != null) {
					this.GetComponentInChildren<Animator> ().CrossFade ("anim2", 0.1f);
				}
				GameObject.Destroy (YunDongHui_texiao.Texiao);
			}
		}
		
	}
}
