using UnityEngine;

/// <summary>
/// Swings a door between 0 and 90 degrees of yaw when an enemy enters or leaves the trigger.
/// </summary>
public class DoorOpenOnTrigger : MonoBehaviour
{
    public float openSpeed;
    bool openingDoor;
    bool closingDoor;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Enemy")
        {
            openingDoor = true;
            closingDoor = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Enemy")
        {
            closingDoor = true;
        }
    }

    private void FixedUpdate()
    {
        // Closing runs only while the opening flag is off; an exit during opening waits until
        // opening finishes, and an enter cancels closing.
        if(openingDoor == true)
        {
            // eulerAngles.y reads back in 0 to 360, so the closing step stops at 0 rather than wrap
            // near 360.
            if(transform.eulerAngles.y < 90)
            {
                openingDoor = true;
                transform.eulerAngles += Vector3.up * Time.deltaTime * openSpeed;
            }else
            {
                openingDoor = false;
            }
        }

        if (closingDoor == true && openingDoor == false)
        {
            if (transform.eulerAngles.y > 0)
            {
                transform.eulerAngles -= Vector3.up * Mathf.Min(transform.eulerAngles.y, Time.deltaTime * openSpeed);
                closingDoor = true;
            }else
            {
                closingDoor = false;
            }
        }
    }
}
