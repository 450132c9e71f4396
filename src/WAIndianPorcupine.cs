/*
 * Start waits for one physics step and then finishes. Update does nothing.
 */
using System.Collections;
using UnityEngine;

public class WAIndianPorcupine : MonoBehaviour {

    IEnumerator Start()
    {
        yield return new WaitForFixedUpdate();
    }

    private void Update()
    {
        
    }
}
