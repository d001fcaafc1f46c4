/*
 * A health pack that rolls a heal fraction at start and flies toward the player once within range.
 * On touching the player it heals that fraction of max health and destroys itself. The player
 * reference is fetched on the first Update, so the pull begins on the second frame.
 */
using CoverShooter;
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    [Header("Pickup Stats")]
    public float flySpeed = 800f;
    public float range = 4f;
    [Space]
    public float minHealPercent = 0.1f;
    public float maxHealPercent = 0.2f;
    private float healPercent;

    private GameObject player;

    void Start()
    {
        healPercent = Random.Range(minHealPercent, maxHealPercent);
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            player = PlayerScript.Instance.gameObject;
        }
        else
        {
            // The pickup aims one unit above the player's origin.
            Vector3 playerPos = player.transform.position + Vector3.up;
            if(Vector3.Distance(this.transform.position, playerPos) <= range)
            {
                // Velocity is reset each frame and scaled by deltaTime. At 60 fps, 800 gives about
                // 13 units per second, so speed varies with frame rate.
                GetComponent<Rigidbody>().velocity = (playerPos - this.transform.position).normalized * Time.deltaTime * flySpeed;
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject == player)
        {
            // With a max health of 200 and a heal fraction of 0.15, this heals 30.
            PlayerScript.Instance.GetComponent<CharacterHealth>().Heal(PlayerScript.Instance.GetComponent<CharacterHealth>().MaxHealth * healPercent);
            Destroy(this.gameObject);
        }
    }
}
