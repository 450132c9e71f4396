/*
 * For each child renderer using "Custom/CameraTargetPatch", swaps in "12G/Emiision2S" for one
 * frame, then restores the original shader.
 */
using UnityEngine;
using System.Collections;

public class test_shader : MonoBehaviour {

	private Renderer [] renderers;
	IEnumerator Start()
	{
		renderers = this.GetComponentsInChildren<Renderer> ();

		foreach(Renderer rend in renderers)
		{
			if(rend.material.shader.name=="Custom/CameraTargetPatch")
			{
				rend.material.shader=Shader.Find("12G/Emiision2S");

				// Matching renderers are handled one after another, so each one adds a frame.
				yield return new WaitForEndOfFrame();

				rend.material.shader=Shader.Find("Custom/CameraTargetPatch");
			}
		}
	}
}
