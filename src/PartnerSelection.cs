/*
 * Shows a partner prefab on a menu pedestal as a non-playable preview. The user can spin it by
 * dragging with the left mouse button, and otherwise it turns slowly on its own.
 */
using CoverShooter;
using UnityEngine;

public class PartnerSelection : MonoBehaviour
{
    public PartnerSO partnerSO;

    private float turnAngle;

    private GameObject partner;

    private void Start()
    {
        if (partnerSO)
        {
            partner = Instantiate(partnerSO.Object, spawnPos(), Quaternion.identity);
            partner.transform.SetParent(transform);

            SetAsUnplayable(partner);
        }
    }

    private void Update()
    {
        if (partner)
        {
            Rotate(partner);
        }
    }

	private void SetAsUnplayable(GameObject obj)
	{
		// Every MonoBehaviour is switched off, then the Collider and CharacterMotor are switched
		// back on and the health canvas is hidden.
		foreach (var component in obj.GetComponents<MonoBehaviour>())
		{
			component.enabled = false;
		}

		obj.GetComponent<Collider>().enabled = true;
        obj.GetComponent<CharacterMotor>().enabled = true;
        obj.transform.FindDeepChild("Health Canvas").gameObject.SetActive(false);
	}
    Vector3 spawnPos()
    {
        return transform.position + Vector3.up * 0.5f;
    }
    private void Rotate(GameObject obj)
    {
        if (Input.GetMouseButton(0))
        {
            // Dragging adds ten degrees per unit of mouse movement. When the button is released
            // the angle drops 50 degrees per second, and the minus sign below turns that into a
            // steady positive yaw.
            turnAngle += Input.GetAxis("Mouse X") * 10;
        }
        else
        {
            turnAngle -= Time.deltaTime * 50;
        }

        obj.transform.eulerAngles = new Vector3(0, -turnAngle, 0);
    }
}
