/*
 * Keeps a capped list of spawned enemies. Start spawns initialSpawnAmount at once, then
 * RandomlySpawnEnemy reschedules itself through Invoke at random intervals. When the cap is
 * reached, a spawn is counted in waitingAmount instead, and Update releases those one per frame
 * while there is room. Enemies leave the list when EventManager reports a death; the subscription
 * is made in Start and removed in OnDestroy.
 */
using Xamin;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public List<RandomObjectWeighted> prefabs = new List<RandomObjectWeighted>();
    public float minTimeBetweenSpawns = 1f;
    public float maxTimeBetweenSpawns = 1.5f;
    public int initialSpawnAmount = 10;
    public int maxEnemies = 30;

    public List<GameObject> positions = new List<GameObject>();

    private bool initialSpawn = true;
    private List<GameObject> enemies = new List<GameObject>();

    private int waitingAmount = 0;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < initialSpawnAmount; i++)
        {
            RandomlySpawnEnemy();
        }

        // The flag stays true during the loop so those calls do not each schedule a repeat.
        // Clearing it before the Invoke starts a single self-rescheduling chain.
        initialSpawn = false;

        var timeBetween = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);
        Invoke("RandomlySpawnEnemy", timeBetween);

        EventManager.OnEnemyDeath += EnemyDied;
    }

    private void Update()
    {
        // At most one waiting spawn is released per frame, and only after a death has freed room
        // below maxEnemies.
        if(enemies.Count < maxEnemies && waitingAmount > 0)
        {
            Debug.Log("fast spawn");
            SpawnEnemy();
            waitingAmount--;
        }
    }

    void EnemyDied(GameObject enemy)
    {
        enemies.Remove(enemy);
    }

    private void OnDestroy()
    {
        EventManager.OnEnemyDeath -= EnemyDied;
    }

    private void RandomlySpawnEnemy()
    {
        if (enemies.Count < maxEnemies)
        {
            SpawnEnemy();
        }
        else
        {
            waitingAmount++;
            Debug.Log("added to list");
        }

        if (!initialSpawn)
        {
            var timeBetween = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);
            Invoke("RandomlySpawnEnemy", timeBetween);
        }
    }

    private void SpawnEnemy()
    {
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1.
        var spawnPosition = positions[Random.Range(0, positions.Count)].transform.position;

        var prefab = GameManager.Instance.GetRandomObject(prefabs);
        // GetRandomObject returns null when the roll lands past the summed percentages. For
        // example, with weights 30 and 40 a roll of 85 falls back to the first prefab.
        if (prefab == null)
        {
            prefab = prefabs[0].obj;
        }

        var spawned = GameObject.Instantiate(prefab, spawnPosition, Quaternion.identity);

        enemies.Add(spawned);
    }
}
