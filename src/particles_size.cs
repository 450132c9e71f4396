/*
 * Scales every child particle system by the size of the current model. Start waits one frame, then
 * finds the model named music_manager_elledor_new.curren_or_last_name plus "(Clone)". It takes ten
 * times the model's x scale as the factor and records each system's start size, lifetime and
 * particle cap. Every frame, change rebuilds those three values as the recorded value times the
 * factor, so repeated calls never compound.
 */
using UnityEngine;
using System.Collections;

public class particles_size : MonoBehaviour {

	private GameObject AR_Cam_Obj;
	/// <summary>
	/// The factor stays 1 when no model is found, leaving the recorded values unchanged.
	/// </summary>
	private float size_x = 1;

	public ParticleSystem[] all_ParticleSystem;

	//在缩放大小之前记录下传入近来的大小
	public float[] Old_particle;

	public float[] Old_lifetime;

	public int[] Old_Particles;

	private float Old_size = 0;

	private GameObject Model;

	IEnumerator Start() {
		
		AR_Cam_Obj = GameObject.Find("ARCamera");

		yield return new WaitForEndOfFrame();

		if(RalmeVan.DIYTrackerHandle.CurrentFound != null) {

				Model = GameObject.Find(music_manager_elledor_new.curren_or_last_name + "(Clone)");
			
				// A model scale of 0.2 gives a factor of 2.
				size_x = Model.transform.localScale.x * 10;

		}

		else {
		
				BTFind btf = new BTFind(AR_Cam_Obj.transform);
			
				Transform Tf = btf.FindByName(music_manager_elledor_new.curren_or_last_name + "(Clone)");

				if (Tf != null) {
				
					Model = Tf.gameObject;

				size_x = Model.transform.localScale.x * 10;

					}

		}
		
		//获取子物体上部分粒子特效赋值


		all_ParticleSystem = GetComponentsInChildren<ParticleSystem>();

		//获取物体上所有传进来的大小

		Old_particle = new float[all_ParticleSystem.Length];

		Old_lifetime = new float[all_ParticleSystem.Length];
		Old_Particles =  new int[all_ParticleSystem.Length];
		
		for (int i = 0; i < all_ParticleSystem.Length; i++) { 

			Old_particle[i] = all_ParticleSystem[i].startSize;

			Old_lifetime[i] = all_ParticleSystem[i].startLifetime;
			Old_Particles[i] = all_ParticleSystem[i].maxParticles;
		}

	} 

	void Update () {

		// Each frame starts a coroutine that runs change at the end of that frame.
		StartCoroutine(wait_add());
		
	}

	IEnumerator wait_add() {
	
		yield return new WaitForEndOfFrame();

		change();
	}

	IEnumerator wait_jianjian() { 
	
		yield return new WaitForEndOfFrame(); 

		change(); 
		}
	
	void change() {

	
			//将大小赋值给物体
		
			for (int i = 0; i < all_ParticleSystem.Length; i++){ 
		
				// Resetting from the record before multiplying keeps the result at original times
				// factor; without it, a factor of 2 would double the value again every frame.
				all_ParticleSystem[i].startSize = Old_particle[i];

				all_ParticleSystem[i].startSize = all_ParticleSystem[i].startSize * size_x; 

				all_ParticleSystem[i].startLifetime = Old_lifetime[i];

				all_ParticleSystem[i].startLifetime = all_ParticleSystem[i].startLifetime * size_x;

				all_ParticleSystem[i].maxParticles = Old_Particles[i]; 

				// The cap is truncated to an int: 75 times 1.5 = 112.5 becomes 112.
				all_ParticleSystem[i].maxParticles = (int)(all_ParticleSystem[i].maxParticles * size_x); 

				
			}
	}
}
