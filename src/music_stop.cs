using UnityEngine;
using ALDEDOR;

public class music_stop : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.GetComponent<RalmeVan.DrawBehaviour> ().OnTarShow += Showed;
		this.GetComponent<RalmeVan.DIYTrackerHandle> ().OnForL += XQ_onforL;
	}
	
	/// <summary>
	/// Receives the target's show and lost callbacks; the music_manager child is looked up each
	/// time and skipped when absent.
	/// </summary>
	void Showed(RalmeVan.DrawableTracker D, GameObject G)
	{
		if(GetComponentInChildren<ALDEDOR.music_manager>()!=null){
			GetComponentInChildren<ALDEDOR.music_manager>().enabled = true;
		}
	}
	void XQ_onforL(bool found,RalmeVan.DIYTrackerHandle d){
		// Only a lost page (false) disables the music manager; found is ignored here.
		if(found == false){
			if(GetComponentInChildren<ALDEDOR.music_manager>()!=null){
				GetComponentInChildren<ALDEDOR.music_manager>().enabled = false;
			}
		}
	}
}
