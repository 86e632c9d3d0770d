/*
 * Start only waits one frame as a coroutine, then ends.
 */
using UnityEngine;
using System.Collections;

public class RotationFix : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return null;
    }
}
