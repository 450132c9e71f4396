/*
 * Octopus mini-game. A tap not over UI, made once the current model's animation has finished and
 * the Introduce and Other1 sound layers are silent, spawns an effect at a marker and plays a
 * sound. Three seconds later, wait picks a random picture for AR_Show.haoZhu_Image and plays a
 * success or failure sound. In OnDestroy, the static Texiao is destroyed and the picture is
 * hidden.
 */
using ALDEDOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class zhangyu : MonoBehaviour {

	private GameObject zhangyu_position;
	
	public static GameObject Texiao;

	// Use this for initialization
	void Start () {

		BTFind btf = new BTFind(transform);
		
		Transform T = btf.FindByName("zhangyu_position");
		
		if(T != null) {
			
			zhangyu_position = T.gameObject;
		}
		
		if(AR_Show.haoZhu_Image != null) {

		AR_Show.haoZhu_Image.SetActive(true);

		}

	}
	
	// Update is called once per frame
	void Update () {

		if(music_manager_elledor_new.curren_or_last_gameobject != null) {

			// The picture is kept visible every frame while this clone is shown.
			if(music_manager_elledor_new.VR_Clone_GameObject != null && music_manager_elledor_new.VR_Clone_GameObject.name == "new_zhangyu_1(Clone)"){
				
				AR_Show.haoZhu_Image.SetActive(true);
				
			}
			
			
			if(music_manager_elledor_new.curren_or_last_gameobject.name == "new_zhangyu") {
			
				if(music_manager_elledor_new.curren_or_last_gameobject.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) { 
				
					if (Input.GetMouseButtonDown(0)) { 
					
						if (EventSystem.current.currentSelectedGameObject != null) { 
						
							Debug.Log ("当前触摸在UI上"); 
						
						} 
					
						else {
						
							// Both layers must be silent. The effect sound below is played on
							// Introduce, and the result sound is given Other1.
							if(!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Introduce) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1)) { 
								
								Texiao = (GameObject)(Instantiate(Resources.Load("XQ_Resources/XQ_YunDongHui/new_zhangyu_texiao")));
								
								Texiao.transform.position = zhangyu_position.transform.position;
								
								// The effect is turned 90 degrees about Y relative to the marker.
								Texiao.transform.eulerAngles = zhangyu_position.transform.eulerAngles - new Vector3(0,90,0);
								
								music_manager_elledor_new.yinxiao("new_zhangyu_yinxiao",AudioMgr.MusicLayer.Introduce,AudioMgr.MusicPlayType.Skip);
								
								StartCoroutine(wait());

							}
						}
					} 
				}
			}
		}
	}

	IEnumerator wait() {
		
		yield return new WaitForSeconds(3);

		// x runs from 0 to 9 and selects both the picture and the result: 0 to 5 (six of ten
		// values) fail and 6 to 9 succeed. The sprite array needs at least ten entries.
		int x  = Random.Range(0,10);
		
		if(AR_haozhu.haozhu_Sprite[x] != null) {

			if(AR_Show.haoZhu_Image != null) {

		AR_Show.haoZhu_Image.GetComponent<Image>().sprite = AR_haozhu.haozhu_Sprite[x];

			}

		}
		
		else {
			
			Debug.Log("图片丢失");
			
		}
		
		if(x <= 5) {

			Debug.Log("shouji");

			music_manager_elledor_new.Win_or_Lost("Failure",AudioMgr.MusicLayer.Other1);
			
		}
		
		else {
			
			music_manager_elledor_new.Win_or_Lost("Success",AudioMgr.MusicLayer.Other1);
			
		}

	}

	void OnDestroy () {

		Destroy(Texiao);

		AR_Show.haoZhu_Image.SetActive(false);

	}
}
