/*
 * Makes an AI character run to the entrance nearest its spawn with FighterBrain turned off.
 * Control goes back to FighterBrain once the character touches that entrance's trigger or the
 * player comes within 5 units.
 */
using CoverShooter;
using UnityEngine;

public class RunToEntrance : AIBase
{
    private bool runningToEntrance = true;

    private GameObject targetEntrance;

    private void Start()
    {
        targetEntrance = LevelManager.Instance.GetClosestEntrance(transform.position);
        GetComponent<FighterBrain>().enabled = false;
        // The player's distance is checked every 0.1 s instead of every frame.
        InvokeRepeating(nameof(PingedUpdate), 0, 0.1f);
    }

    private void Update ()
    {
        if(runningToEntrance)
        {
            Message("ToRunTo", targetEntrance.transform.position);
            Message("ToFaceWalkDirection");
        }
        else
        {
            // This runs every frame after stopping; once the invoke is cancelled and the brain
            // enabled, repeating it changes nothing.
            CancelInvoke();
            GetComponent<FighterBrain>().enabled = true;
        }
    }

    private void PingedUpdate()
    {
        if(runningToEntrance && Vector3.Distance(PlayerScript.Instance.transform.position, transform.position) <= 5)
        {
            runningToEntrance = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == targetEntrance)
        {
            runningToEntrance = false;
        }
    }
}
