/*
 * Waits until the target's model clone exists and attaches a SetBool component to it in a disabled
 * state; no tracker events are subscribed, so this class never re-enables it.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	
	public class AR_xiongmao : MonoBehaviour
	{
		
		public AR_xiongmao() {
		}
		
		private GameObject prefab_Model;
		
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
				}
			
		}
		
		
	}
}
