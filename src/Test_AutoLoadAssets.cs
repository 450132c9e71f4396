/*
 * Test setup. Awake fills the "Main" table and makes sure "ARConfig", the wrappers and ResMgr
 * exist before other scripts use them. Start, after the first frame, installs the label-name
 * function and enables arl only once part "t1"'s manifest has loaded. A mouse release logs arl's
 * "tar" data.
 */
using System.Collections;
using UnityEngine;
using RalmeVan;

public class Test_AutoLoadAssets : MonoBehaviour
{
    public ARLabel arl;
    void Awake()
    {
        Table tab = Table.GetInst("Main");
        if (tab == null)
        {
            tab = new Table("Main");
        }
        tab.SetValue("ResRoot", "RES");
        tab.SetValue("WEBSITE", "http://res.example");

        Table arConfig = Table.GetInst("ARConfig");
        if (arConfig == null)
        {
            arConfig = new Table("ARConfig");
        }

        // 100% ensure the CoroutineWrapper and ThreadWrapper can be call.
        CoroutineWrapper t2 = CoroutineWrapper.Inst;
        ThreadWrapper.Init();

        ResMgr t3 = ResMgr.Inst;
    }
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        ARLabel.pGetTarNameFunc = (ARLabel inst) =>
        {
            // Uses the first child's name, so the label needs at least one child.
            return inst.childrenObj[0].name;
        };

        ARFuncSet.UpdateARConfig("t1", () => {
            arl.enabled = true;
        });
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Debug.Log(arl.GetEXDate("tar").ToString());
        }
    }
}
