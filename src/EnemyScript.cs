/*
 * Rolls a health pack count once at start. When Die is called, it announces the death through
 * EventManager, schedules the object's removal after ten seconds, and spawns that many packs, each
 * with a random push.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public GameObject healthPack;

    public int minHealthPackDrop = -3;
    public int maxHealthPackDrop = 1;

    private int healthPackDrop;

    void Start()
    {
        // Integer Random.Range excludes the maximum. Any value of zero or below drops nothing.
        healthPackDrop = Random.Range(minHealthPackDrop, maxHealthPackDrop);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Die()
    {
        Destroy(this.gameObject, 10);
        EventManager.EnemyDied(this.gameObject);

        if(healthPackDrop > 0)
        {
            for (int i = 0; i < healthPackDrop; i++)
            {
                Vector3 dropPosition = transform.position + Vector3.up * 1.5f + UnityEngine.Random.insideUnitSphere * 0;

                var drop = GameObject.Instantiate(healthPack, dropPosition, Random.rotation);
                // The impulse is scaled by the frame's deltaTime, so its strength varies with
                // frame time.
                drop.GetComponent<Rigidbody>().AddForce(new Vector3(Random.value, Random.value, Random.value).normalized * Time.deltaTime * 700, ForceMode.Impulse);
            }
        }
    }
}
