/*
 * Trigger handler for an object. It finds "tihu_Up" under ARCamera in VR mode and under "new_tihu"
 * otherwise. When "new_stone" enters, it plays "zhuangchuan" and sets the static Trigg_Bool. While
 * a collider stays inside, a tap that is not on UI, made when both that collider's and tihu's
 * animators have run past the end of their current state, triggers "Stone_Back" and
 * "huachuan_Loop". Exit clears the flag and the stored collider.
 */
using UnityEngine;
using RalmeVan;

public class tihu_collider : MonoBehaviour
{
    public static bool Trigg_Bool = false;
    GameObject tihu;
    GameObject AR_Camera;
    GameObject AR_tihu;

    void Start()
    {
        // Both objects are looked up whatever the mode, though only one is searched.
        AR_Camera = GameObject.Find("ARCamera");
        AR_tihu = GameObject.Find("new_tihu");
        if (AR_Show.VR_Manager)
        {
            BTFind fin = new BTFind(AR_Camera.transform);
            Transform t = fin.FindByName("tihu_Up", 0);
            if (t != null)
            {
                tihu = t.gameObject;
                Debug.Log(tihu.name);
            }
        }
        else
        {
            BTFind fin = new BTFind(AR_tihu.transform);
            Transform t = fin.FindByName("tihu_Up", 0);
            if (t != null)
            {
                tihu = t.gameObject;

            }
        }
    }
    void OnTriggerEnter(Collider other)
    {

        if (other.name == "new_stone")
        {
            tihu.GetComponentInChildren<Animator>().SetTrigger("zhuangchuan");

            Trigg_Bool = true;
        }

    }
    // A physics step, and so OnTriggerStay, does not come every frame, while a tap lasts one frame:
    // the stone is kept from the physics callbacks and the tap is read in Update.
    Collider stone;
    void OnTriggerStay(Collider other)
    {
        stone = other;
    }
    void Update()
    {
        if (stone != null) Stayed(stone);
    }
    void Stayed(Collider other)
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A selected UI object is taken to mean the tap landed on UI, so it only logs.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                Debug.Log("当前触摸在UI上");
            }
            else
            {
                // normalizedTime above 1 means the current state has run longer than its length;
                // for example 1.2 means 120% of a clip has played.
                if (other.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                {
                    if (tihu.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                    {
                        other.GetComponentInChildren<Animator>().SetTrigger("Stone_Back");
                        tihu.GetComponentInChildren<Animator>().SetTrigger("huachuan_Loop");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs for any collider leaving, not only the stone, and clears both the flag and the stored
    /// collider.
    /// </summary>
    void OnTriggerExit()
    {
        Trigg_Bool = false;
        stone = null;
    }
}
