/*
 * Lifts a body with a capsule collider over small ledges. On a collision, each contact on its
 * capsule that lies above the capsule's bottom but below StepHeight pulls the body toward that
 * point and sets its velocity to one unit along its up axis.
 */
using UnityEngine;

public class StepMovement : MonoBehaviour {
    public float StepHeight = 0.3f;
    public float StepSpeed = 300;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnCollisionEnter(Collision col)
    {
        foreach (ContactPoint point in col.contacts)
        {
            // StepHeight is compared with the contact's world y, not with a height above the
            // capsule's base.
            if (point.thisCollider == GetComponent<CapsuleCollider>() && point.point.y < StepHeight)
            {
                if (point.point.y > GetComponent<CapsuleCollider>().bounds.min.y)
                {
                    // The body moves at most deltaTime times StepSpeed per contact, e.g. 0.02 ×
                    // 300 = 6 units.
                    transform.position = Vector3.MoveTowards(transform.position, point.point, Time.deltaTime * StepSpeed);
                    GetComponent<Rigidbody>().velocity = transform.up;
                }
            }
        }
    }
}
