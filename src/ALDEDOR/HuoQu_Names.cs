/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine.UI;
using UnityEngine;
namespace ALDEDOR
{
    public class HuoQu_Names : MonoBehaviour
    {

    }
}
