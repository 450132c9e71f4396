/*
 * Keeps the last awakened LogVar in a static field and runs showArray as a coroutine on any
 * enumerable.
 */
using UnityEngine;
using System.Collections;

public partial class LogVar : MonoBehaviour
{
    public static LogVar inst;

    private void Awake()
    {
        inst = this;
    }

    public void ShowArray<T>(T array) where T : IEnumerable
    {
        StartCoroutine(showArray<T>(array));
    }
}
