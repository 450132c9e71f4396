/*
 * Empty Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class WASoilMouse : MonoBehaviour {

   
    private void Start () {
       
    }

    private void Update ()
    {
        
    }
   
}
