/*
 * Sends this object's NavMeshAgent toward the world origin once at Start; Update is empty.
 */
using CoverShooter;
using UnityEngine;

public class RunToEntranceWaypointed : MonoBehaviour
{
    private void Start()
    {
        GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(Vector3.zero);
    }

    private void Update ()
    {

    }
}
