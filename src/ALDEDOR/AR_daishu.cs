/*
 * Waits for the target's model clone, attaches a disabled daishu behaviour to it and toggles that
 * behaviour from the tracker's show and lost events; showing also restarts the animation and
 * starts the looping Other2 sound when that layer is idle.
 */
using UnityEngine;
using RalmeVan;

namespace ALDEDOR
{
	public class AR_daishu : MonoBehaviour
	{
		private GameObject prefab_Model;

		public AR_daishu() {
		}

		System.Collections.IEnumerator Start ()
		{
			// Waits at least one frame, then keeps waiting until the first child holds a child, so
			// the clone search below finds the model.
			do {
				yield return new WaitForEndOfFrame ();
			} while (this.transform.GetChild (0).childCount <= 0);

			BTFind btf = new BTFind (this.transform);
			Transform clone = btf.FindByName (this.gameObject.name + "(Clone)", 0);

			if (clone != null) {
				prefab_Model = clone.transform.gameObject;
				this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;	
				this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += onForL;
				prefab_Model.AddComponent<daishu>();
				// Disabled right after adding, so daishu's Start and Update wait until Showed
				// enables it.
				prefab_Model.GetComponent<daishu>().enabled = false;

			}
		}

		void Showed(RalmeVan.DrawableTracker D, GameObject G)
		{
			this.GetComponentInChildren<Animator>().CrossFade("New State",0.1f);
			prefab_Model.GetComponent<daishu>().enabled = true;
			if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
			{
				music_manager_elledor_new.yinxiao("new_success_jiayou",AudioMgr.MusicLayer.Other2,AudioMgr.MusicPlayType.Loop);
			}
		}
		/// <summary>
		/// found is false when the page is lost; the model's tap logic is then turned off.
		/// </summary>
		void onForL(bool found,RalmeVan.DIYTrackerHandle d){
			if (found == false) {
				prefab_Model.GetComponent<daishu>().enabled = false;
			}
		}
	}
}
