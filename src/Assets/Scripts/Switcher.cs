/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Switcher : MonoBehaviour
    {

    }
}
