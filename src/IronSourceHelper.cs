/*
 * Forwards application pause and resume to the IronSource SDK; SetupIronSource attaches it.
 */
using UnityEngine;

public class IronSourceHelper : MonoBehaviour
{
    void OnApplicationPause(bool pause)
    {
        IronSource.Agent.onApplicationPause(pause);
    }
}
