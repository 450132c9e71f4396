/*
 * Trigger and per-frame logic for a sports-day scene, driven by the shared state in
 * music_manager_elledor_new. OnTriggerEnter spawns an effect named after the current object,
 * disables a hand's collider after its first hit, and for "new_eyu" and "new_hema" reports success
 * or failure from the VR clone's animation state. Update polls that clone's normalized time and,
 * for "new_hema", "new_huanxiong" and "new_songshu", reports an outcome whenever the time sits
 * inside a window of the named state. The window checks repeat on every frame inside the window,
 * so Win_or_Lost and CL_EL get called several times.
 */
using UnityEngine;

public class YunDongHui_texiao : MonoBehaviour {

	/// <summary>
	/// Holds the most recent effect, or null when no current object was set.
	/// </summary>
	public static GameObject Texiao;

	/// <summary>
	/// Cached between frames; only refreshed when the clone and its Animator both exist.
	/// </summary>
	float anim_time;

	void OnTriggerEnter(Collider other)
	{
		// Hand bones spawn an effect once each: the hand's BoxCollider is turned off after its
		// hit.
		if (other.name == "Bip001 R Hand" || other.name == "Bip001 L Hand")
		{
			if (music_manager_elledor_new.curren_or_last_gameobject != null)
			{
				Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_YunDongHui/" + music_manager_elledor_new.curren_or_last_name + "_texiao")) as GameObject;
				Texiao.transform.position = other.transform.position;
			}
			else
			{
				Texiao = null;
			}
				other.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			if (music_manager_elledor_new.curren_or_last_gameobject != null)
			{
				Texiao = Instantiate(Resources.Load("XQ_Resources/XQ_YunDongHui/" + music_manager_elledor_new.curren_or_last_name + "_texiao")) as GameObject;
				Texiao.transform.position = other.transform.position;

				if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_eyu" && music_manager_elledor_new.VR_Clone_GameObject != null)
				{
					Debug.Log(music_manager_elledor_new.curren_or_last_gameobject.name);
					// Outcome follows the clone's current state: "anim0" means Success, "anim1"
					// Failure, any other state reports nothing.
					if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim0"))
					{
						music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Name);
					}
					else if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1"))
					{
						music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Name);
					}
				}
				if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_hema" && music_manager_elledor_new.VR_Clone_GameObject != null)
				{
					// Either "anim1" or "anim1 0" counts as failure for this object.
					if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1")|| music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1 0"))
					{
						music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Name);
						music_manager_elledor_new.CL_EL("_CL_1");
					}

				}
			}
			else
			{
				Texiao = null;
			}
			// Runs on every non-hand trigger, whether or not an effect was spawned.
			music_manager_elledor_new.yinxiao();
		}
	}
	void Update()
	{
		if (music_manager_elledor_new.curren_or_last_gameobject != null)
		{
			if (music_manager_elledor_new.VR_Clone_GameObject != null && music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>() != null)
			{
				// normalizedTime counts loops in its integer part, so 1.5 is halfway through the
				// second loop and lies outside every 0.4–0.8 window below.
				anim_time = music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
				if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_hema")
				{
					if(music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim0"))
					{
						if (anim_time < 0.8f && anim_time > 0.4f)
						{
							music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);
							music_manager_elledor_new.CL_EL("_CL_0");
						}
					}

				}
			}
			// Uses anim_time from the block above; with anim_time 0.6, state "anim0" reports
			// Success and "anim1" Failure.
			if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_huanxiong" && music_manager_elledor_new.VR_Clone_GameObject != null)
			{
				if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim0"))
				{
					if (anim_time < 0.8f && anim_time > 0.4f)
					{
						music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);
					}
				}
				else if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1"))
				{
					if (anim_time < 0.8f && anim_time > 0.4f)
					{
						music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);

					}
				}

			}
			if (music_manager_elledor_new.curren_or_last_gameobject.name == "new_songshu" && music_manager_elledor_new.VR_Clone_GameObject != null)
			{

				if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim0")|| music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim0 1"))
				{
					// A narrower window than the others: 0.55 triggers the "_CL" sound and
					// Success, 0.7 does nothing in "anim0" but is Failure in "anim1".
					if (anim_time < 0.6f && anim_time > 0.5f)
					{
						music_manager_elledor_new.CL_EL("_CL");
						music_manager_elledor_new.Win_or_Lost("Success", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);
					}
				}
				else if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim1"))
				{
					if (anim_time < 0.8f && anim_time > 0.4f)
					{
						
						music_manager_elledor_new.Win_or_Lost("Failure", AudioMgr.MusicLayer.Name, AudioMgr.MusicPlayType.Skip);
					}
				}
				
			}

		}
	}


}
