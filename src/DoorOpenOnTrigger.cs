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
        // Opening and closing both run only while the other flag is off; an exit during opening
        // waits until opening finishes.
        if(openingDoor == true && closingDoor == false)
        {
            // eulerAngles.y reads back in 0 to 360, so a step past 0 while closing wraps near 360.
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
                transform.eulerAngles -= Vector3.up * Time.deltaTime * openSpeed;
                closingDoor = true;
            }else
            {
                closingDoor = false;
            }
        }
    }
}
