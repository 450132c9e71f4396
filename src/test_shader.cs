using UnityEngine;
using System.Collections;

public class test_shader : MonoBehaviour {

	private Renderer [] testt;
	IEnumerator Start()
	{
		testt = this.GetComponentsInChildren<Renderer> ();

		foreach(Renderer i in testt)
		{
			if(i.material.shader.name=="Custom/CameraTargetPatch")
			{
				// Swapping shaders for one frame and back forces the renderer to refresh.
				i.material.shader=Shader.Find("12G/Emiision2S");

				yield return new WaitForEndOfFrame();

				i.material.shader=Shader.Find("Custom/CameraTargetPatch");
			}
		}
	}
}
