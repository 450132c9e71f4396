/*
 * Base class requiring subclasses to implement Start and OnDestroy; it also holds a protected
 * isFound flag.
 */
using UnityEngine;

public abstract class ARObjBehaviour : MonoBehaviour
{
    protected bool isFound = false;
    public abstract void Start();

    public abstract void OnDestroy();

}
