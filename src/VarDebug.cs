/*
 * A lazily created singleton that keeps the last value passed to Show in a field and logs its
 * ToString.
 */
using UnityEngine;

public class VarDebug : MonoBehaviour
{
    private static VarDebug inst = null;

    public static VarDebug Inst
    {
        get
        {
            if (inst == null)
            {
                GameObject go = new GameObject("VarDebug");
                inst = go.AddComponent<VarDebug>();
            }
            return inst;
        }
    }
    /// <summary>
    /// 显示Object变量，
    /// </summary>
    /// <param name="OBJ"></param>
    public void Show(Object OBJ)
    {
        // Object here is UnityEngine.Object, so Unity objects bind to this overload and other
        // values to Show(object).
        this.OBVar = OBJ;
        Debug.Log(OBVar.ToString());
    }

    /// <summary>
    /// 显示object变量 
    /// </summary>
    /// <param name="obj"></param>
    public void Show(object obj)
    {
        this.obVar = obj;
        Debug.Log(obVar.ToString());
    }

    public Object OBVar;
    public object obVar;



}
