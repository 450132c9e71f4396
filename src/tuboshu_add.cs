/*
 * Stores in static fields the tuboshu_Chuizi object and six markers named Position1 to Position6
 * found under this transform, where any class can read them.
 */
using UnityEngine;

public class tuboshu_add : MonoBehaviour
{
    public static GameObject[] objs_pos = new GameObject[6];
    public static GameObject chuizi_add;
    private Transform[] objs = new Transform[6];

    private void Start()
    {
        BTFind btf = new BTFind(transform);
        Transform chuizi = btf.FindByName("tuboshu_Chuizi");
        if (chuizi != null)
        {
            chuizi_add = chuizi.gameObject;
        }

        for (int i = 0; i < 6; i++)
        {
            // Index i holds Position(i+1): objs_pos[0] is Position1 and objs_pos[5] is Position6.
            objs[i] = btf.FindByName("Position" + (i + 1));
            if(objs[i] != null)
            {
                objs_pos[i] = objs[i].gameObject;
            }
        }
    }

    private void Update()
    {
        // Repeats the Start search every frame; a name that is not found leaves that static entry
        // at its previous value.
        BTFind btf = new BTFind(transform);
        Transform chuizi = btf.FindByName("tuboshu_Chuizi");
        if (chuizi != null)
        {
            chuizi_add = chuizi.gameObject;
        }

        for (int i = 0; i < 6; i++)
        {
            objs[i] = btf.FindByName("Position" + (i + 1));
            if (objs[i] != null)
            {
                objs_pos[i] = objs[i].gameObject;
            }
        }
    }
}
