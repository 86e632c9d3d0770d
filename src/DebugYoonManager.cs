/*
 * Destroys its own GameObject on Awake unless Constants.DEBUG is set.
 */
using UnityEngine;

public class DebugYoonManager : MonoBehaviour
{
    void Awake()
    {
        if(!Constants.DEBUG)
        {
            Destroy(gameObject);
        }
    }
}
