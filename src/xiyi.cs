/*
 * Loads three textures from Resources into static fields in Start. When a collider named
 * Arch41_054_obj_4 or 仙人掌 enters the trigger, it sets the texture of the renderer under the static
 * xiyi1 to two or three and calls CL_EL with _CL_0 or _CL_1.
 */
using UnityEngine;

public class xiyi : MonoBehaviour
{
    public static Texture one;
    public static Texture two;
    public static Texture three;

    /// <summary>
    /// xiyi_add assigns this to its Object004 body.
    /// </summary>
    public static GameObject xiyi1;

    private void Start()
    {
        one = Resources.Load("Texture/Xiyi/shadi", typeof(Texture)) as Texture;
        two = Resources.Load("Texture/Xiyi/shitou", typeof(Texture)) as Texture;
        three = Resources.Load("Texture/Xiyi/xianrenzhang", typeof(Texture)) as Texture;
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.name);
        if (other.name == "Arch41_054_obj_4")
        {
            xiyi1.GetComponentInChildren<Renderer>().material.mainTexture = two;
            music_manager_elledor_new.CL_EL("_CL_0");
        }
        if (other.name == "仙人掌")
        {
            xiyi1.GetComponentInChildren<Renderer>().material.mainTexture = three;
            music_manager_elledor_new.CL_EL("_CL_1");
        }
    }   
}
