/*
 * Runs a turtle on a track. A tap not over UI, made when the Other1 sound layer is silent and this
 * object's animation has finished, picks outcome 0 or 1. That index selects matching entries in
 * the anim, position and speed arrays and the "_CL_" sound. The turtle is then placed at a start
 * marker and paodao.MoveSpeed is set for that run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class wugui_paodao : MonoBehaviour {

	public GameObject wugui;

	public GameObject wugui_position_1;

	public GameObject wugui_position_2;

	private string[] anim = new string[2];

	/// <summary>
	/// Local positions of the two markers found from this object; a missing marker leaves its entry
	/// at zero.
	/// </summary>
	private Vector3[] position = new Vector3[2];

	private float[] speed = new float[2];

	// Use this for initialization
	void Start () {
	
		BTFind btf = new BTFind(transform);

		Transform T = btf.FindByName("wugui_weizhi_0");

		if(T != null) {

			wugui_position_1 = T.transform.gameObject;

			position[0] = wugui_position_1.transform.localPosition;
		}

		BTFind btf_1 = new BTFind(transform);
		
		Transform T1 = btf.FindByName("wugui_weizhi_1");
		
		if(T1 != null) {
			
			wugui_position_2 = T1.transform.gameObject;
			
			position[1] = wugui_position_2.transform.localPosition;
		}

		// The turtle itself is looked up from the parent, not from this object.
		BTFind btf_2 = new BTFind(transform.parent);

		Transform T2 = btf_2.FindByName("wugui_position");

		if(T2 != null) {

			wugui = T2.transform.gameObject;
		}

		anim[0] = "anim0";

		anim[1] = "anim1";

		// Outcome 0 moves at 0.2 and outcome 1 at 0.5.
		speed[0] = 0.2f;

		speed[1] = 0.5f;

	}
	
	// Update is called once per frame
	void Update () {

		//没有跑的时候点击跑一下

		if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1)) {

		if(GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
				
				if (Input.GetMouseButtonDown(0)) { 
					
					if (EventSystem.current.currentSelectedGameObject != null) { 
						
						Debug.Log ("当前触摸在UI上"); 
						
					} 
					
					else {
					
						int num = Random.Range(0,2);

						// Blends into the chosen clip over 0.1 of normalized transition time.
						GetComponentInChildren<Animator>().CrossFade(anim[num], 0.1f);

						music_manager_elledor_new.CL_EL("_CL_" + num.ToString());

						wugui.transform.localPosition = position[num];

						Debug.Log(wugui.transform.localPosition + "   " + position[num]);

						paodao.MoveSpeed = speed[num];
				
				}
				}
			}
		}
	}
}
