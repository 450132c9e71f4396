using UnityEngine;
using System.Collections;

public partial class LogVar
{
    /// <summary>
    /// Logs one item a frame as "[index] item", so a long array does not flood a single frame.
    /// </summary>
    IEnumerator showArray<T>(T array) where T : IEnumerable
    {
        int i = 0;
        foreach (object item in array)
        {
            Debug.Log("[" + i + "] " + item);
            i++;
            yield return null;
        }
    }
}
