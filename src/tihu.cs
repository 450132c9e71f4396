/*
 * Handles the stone-pulling scene. A tap made after the clone's animation has finished plays one
 * of two random outcomes, and the boat entering this object's trigger plays a third animation.
 * Start finds the stone, the boat collider and two hand bones by name through BTFind from this
 * object, falling back to a scene-wide search for the boat and the hands. It stores the stone's
 * rest position in static fields shared by every instance. In one outcome iTween moves the stone
 * from that rest position to the boat; a later tap while the boat stays inside the trigger puts it
 * back.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class tihu : MonoBehaviour {

	private	int random_num;

	/// <summary>
	/// Static, so the stone and its rest position survive this component being recreated.
	/// </summary>
	public static GameObject shitou;

	public static Vector3 position_old;

	private GameObject chuan_collider;

	private GameObject collider1;
	private GameObject collider2;
	
	private string[] anim = new string[3];  

	private string tihu_anim = string.Empty;

	private Vector3[] paths = new Vector3[2];

	
	void Start(){

		//如果背景音乐没响 则让它开始响起

		if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG)) {

			music_manager_elledor_new.yinxiao_Loop("_shui");
			
		}	

		anim[0] = "anim0";
		anim[1] = "anim1";
		anim[2] = "anim2";
		
		//打开UI 的时候显示拉伸巨石的位置

		BTFind btf = new BTFind(transform);

		Transform T = btf.FindByName("cg568.com");

		// The stone is re-recorded only when a different object is found, so the Start call made
		// from Update does not replace the rest position with the stone's moved position.
		if(T != null && shitou != T.gameObject) {

			shitou = T.gameObject;

			position_old = shitou.transform.position;

			paths[0] = position_old;

		}

		Transform T1 = btf.FindByName("tihu_coli_boat");

		if(T1 != null) {
			
			chuan_collider = T1.gameObject;
			
		}
		
		else {
			
			chuan_collider = GameObject.Find("tihu_coli_boat");
			
		}
		
		
		
		Transform T2 = btf.FindByName("Bip001 R Hand");

		if(T2 != null) {
			
			collider1 = T2.transform.gameObject;
			
		}
		
		else {
			
			collider1 = GameObject.Find("Bip001 R Hand");
			
		}
		
		
		
		Transform T3 = btf.FindByName("Bip001 L Hand");

		if(T3 != null) {
			
			collider2 = T3.transform.gameObject;
			
		}
		
		else {
			
			collider2 = GameObject.Find("Bip001 L Hand");
			
		}


		// The path ends at the boat collider's position as it is when this line runs.
		paths[1] = chuan_collider.transform.position;
	}
	
	void OnTriggerEnter(Collider other) {
		
		if (other.name == "tihu_coli_boat") {
			
			// This animator belongs to ALDEDOR.AR_tihu.prefab_Model, not to the clone that Update
			// drives.
			ALDEDOR.AR_tihu.prefab_Model.GetComponentInChildren<Animator>().CrossFade("anim2",0);
			
			music_manager_elledor_new.CL_EL("_CL_1");
			
				}
		
	}
	
	
	// A physics step, and so OnTriggerStay, does not come every frame, while a tap lasts one frame:
	// the boat is kept from the physics callbacks and the tap is read in Update.
	Collider boat;
	void OnTriggerStay (Collider other) {
		if (other.name == "tihu_coli_boat") boat = other;
	}

	void OnTriggerExit (Collider other) {
		if (other == boat) boat = null;
	}

	void Stayed (Collider other) {
		
		if (other.name == "tihu_coli_boat") {
			
			//播放完动画之后点击船回到原位


			if (music_manager_elledor_new.VR_Clone_GameObject != null) {

				// A normalizedTime above 1 means the current state has played through once, so a
				// tap made mid-animation is ignored.
				if(music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {

				if (Input.GetMouseButtonDown(0)) { 
					
					if (EventSystem.current.currentSelectedGameObject != null) { 
						
						Debug.Log ("当前触摸在UI上"); 
						
					} 
					
					else {

							shitou.transform.position = position_old;

					}
				}
				}
			}

		}
	}

	void Update(){

		// This runs before the tap handling below, so in a frame where both apply, the stone is
		// reset before a new move starts.
		if (boat != null) Stayed(boat);

		//点击拉动巨石看能不能走路

		if(music_manager_elledor_new.curren_or_last_gameobject != null) {
			
			if(music_manager_elledor_new.curren_or_last_gameobject.name == "new_tihu") {

				// No tap is accepted while any sound is playing on the Other1 layer.
				if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1)) { 

					if (music_manager_elledor_new.VR_Clone_GameObject != null) {
				
						if(music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
				
							if (Input.GetMouseButtonDown(0)) { 
				
								if (EventSystem.current.currentSelectedGameObject != null) { 
					
									Debug.Log ("当前触摸在UI上"); 
					
								} 
				
								else {
				
									//从信号丢失回到完整的时候需要运行下面这句话


									Start();

									// With int bounds, Range excludes the upper bound, so this
									// picks 0 or 1. As a result anim2 is played only from
									// OnTriggerEnter.
									random_num = Random.Range(0,2);

									tihu_anim = anim[random_num];

									// Outcome 0 plays a sound and anim0 and leaves the stone in
									// place. Outcome 1 moves the stone along paths at speed 2 and
									// plays anim1.
									if(random_num == 0) {

										music_manager_elledor_new.CL_EL("_CL_0");

									}
				
									else if (shitou != null) {
					
										iTween.MoveTo(shitou, iTween.Hash("path",paths,"movetopath",true,"orienttopath",false,"speed",2f,"easetype",iTween.EaseType.linear,"looktarget",new Vector3(-20,0,0)));
					
									}
							
										if (music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>() != null) {
				
											music_manager_elledor_new.VR_Clone_GameObject.GetComponentInChildren<Animator>().CrossFade(tihu_anim,0);

									}
				
				
				
									// The hand box colliders are turned on after every accepted
									// tap, whichever outcome was picked.
									if(collider1.GetComponent<BoxCollider>() != null) {
				
										collider1.GetComponent<BoxCollider>().enabled = true;
				
									}
				
									if(collider2.GetComponent<BoxCollider>() != null) {
				
										collider2.GetComponent<BoxCollider>().enabled = true;
				
									}
				
				
								}
				
				
				
				
							}
						}
					}
				}

			}


		}
	}

}
