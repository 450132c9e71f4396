/*
 * Before each camera renders the object, this gives its material the root position in that
 * camera's view space as _Position. It also passes the local scale as _Scale, with each axis
 * negated where the world scale is negative.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour {

    void OnWillRenderObject()
    {
        GetComponent<Renderer>().material.SetVector("_Position", Camera.current.worldToCameraMatrix.MultiplyPoint(transform.root.position)
            );
        GetComponent<Renderer>().material.SetVector("_Scale", new Vector3(transform.localScale.x * (transform.lossyScale.x < 0 ? -1 : 1),transform.localScale.y * (transform.lossyScale.y < 0 ? -1 : 1),transform.localScale.z * (transform.lossyScale.z < 0 ? -1 : 1))
            );
    }
}
