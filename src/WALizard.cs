/*
 * Empty Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class WALizard : MonoBehaviour {

    void Start () {
        
    }

    private void Update () {
        
    }
}
