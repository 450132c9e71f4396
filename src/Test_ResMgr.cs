/*
 * Creates a new "Main" table with ResRoot and WEBSITE, starts ResMgr and then waits one second.
 */
using System.Collections;
using UnityEngine;
using RalmeVan;

public class Test_ResMgr : MonoBehaviour
{
    IEnumerator Start()
    {
        Table tab = new Table("Main");
        tab.Add("ResRoot", "RES");
        tab.Add("WEBSITE", "http://www.baidu.com");
        ResMgr t = ResMgr.Inst;
        yield return new WaitForSeconds(1);
    }
}
