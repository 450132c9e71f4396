/*
 * Boat-and-stone scene on the new_tihu model. Start finds the stone, its reference rotation and
 * the effect anchor by name. It searches from the AR camera when AR_Show.VR_Manager is set, and
 * from the new_tihu object otherwise. A tap not over UI, made while tihu_collider.Trigg_Bool is
 * false and both this object's and the stone's animations have finished, picks one of two
 * animation sets with a matching sound. texiao_show and texiao_hide spawn and remove a water
 * effect with a looping sound on the BG layer, and OnDestroy does the same cleanup as texiao_hide.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class tihu_new : MonoBehaviour {

	/// <summary>
	/// Static, so it holds the latest effect spawned by any instance.
	/// </summary>
	public static GameObject texiao;

	private GameObject stone;

	private GameObject tihu_Up;

	private GameObject tihu_tePos;

	private int x;

	private GameObject AR_Camera;

	private GameObject AR_tihu;
    	
	void Start(){

		
		AR_Camera = GameObject.Find("ARCamera");
		
		AR_tihu = GameObject.Find("new_tihu");

		if(AR_Show.VR_Manager) {


			BTFind btf = new BTFind(AR_Camera.transform);

		Transform T = btf.FindByName("stone_Up");

		if(T != null) {

			stone = T.gameObject;
		}


		Transform T1 = btf.FindByName("tihu_Up");
	
	if(T1 != null) {
		
		tihu_Up = T1.gameObject;
	}


		Transform T2 = btf.FindByName("tihu_coli");
		
		if(T2 != null) {
			
			tihu_tePos = T2.gameObject;
		}

		}
		
		else {


			BTFind btf = new BTFind(AR_tihu.transform);
			
			Transform T = btf.FindByName("stone_Up");
			
			if(T != null) {
				
				stone = T.gameObject;
			}
			
			
			Transform T1 = btf.FindByName("tihu_Up");
			
			if(T1 != null) {
				
				tihu_Up = T1.gameObject;
			}
			
			
			Transform T2 = btf.FindByName("tihu_coli");
			
			if(T2 != null) {
				
				tihu_tePos = T2.gameObject;
			}
			

		}



	}

	void Update() {

		if (Input.GetMouseButtonDown(0) && !tihu_collider.Trigg_Bool ) {

			if (EventSystem.current.currentSelectedGameObject != null) { 
				
				Debug.Log ("当前触摸在UI上"); 
				
			} 

			else {

				//判断自己是否播放完动画
			
				if(GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
			
				//判断动画是否播放完毕
			
						if(stone.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
			
								// Picks 0 or 1 (the upper bound is excluded). 1 triggers the loop
								// animation on both objects and turns the stone to match tihu_Up;
								// 0 fires only this object's huachuan trigger.
								x = Random.Range(0,2);
			
								if(x == 1) {
									
									GetComponentInChildren<Animator>().SetTrigger("huachuan_Loop");
									
									stone.GetComponentInChildren<Animator>().SetTrigger("Stone");
			
									stone.transform.eulerAngles = tihu_Up.transform.eulerAngles;
			
			
			
								music_manager_elledor_new.CL_EL("_CL_1");
			
							}
			
			
								else {
			
								GetComponentInChildren<Animator>().SetTrigger("huachuan");

								music_manager_elledor_new.CL_EL("_CL_0");
			
							}
			
						}
			
		        }

			}
		}

}

   //当走到那里加载特效
   public void texiao_show() {

		texiao = (GameObject)(Instantiate(Resources.Load("XQ_Resources/XQ_YunDongHui/new_tihu_texiao")));
		// The effect takes tihu_Up's rotation and tihu_coli's position.
		texiao.transform.eulerAngles = tihu_Up.transform.eulerAngles;
		texiao.transform.position = tihu_tePos.transform.position;

		//加载音效
		music_manager_elledor_new.yinxiao("new_tihu_shui",AudioMgr.MusicLayer.BG,AudioMgr.MusicPlayType.Loop);
		
	}

   //当走到那里删掉特效
   public void texiao_hide() {
		
		Destroy(texiao);
		
		if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG)) {
			
			AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.BG);
			
		}
	}

	void OnDestroy() {

		Destroy(texiao);

		if(AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG)) {
			
			AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.BG);
			
		}
	}


}
