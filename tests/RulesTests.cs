using System.Collections.Generic;
using System.Linq;
using CoverShooter;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules the jobs rest on, driving the game's classes on the engine stand-in's frames.</summary>
public class RulesTests
{
    public RulesTests()
    {
        // xUnit makes a new instance for each test, so this reset runs before every test.
        Host.Clear();
    }

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    [Fact]
    public void GetRandomObjectWalksCumulativeChancesAndGivesNullPastTheSum()
    {
        var manager = Make<GameManager>("GameManager");
        GameObject a = new GameObject("a"), b = new GameObject("b");
        var counts = new Dictionary<string, int> { ["a"] = 0, ["b"] = 0, ["none"] = 0 };
        for (int i = 0; i < 1000; i++)
        {
            // The weights add up to 80, and the ranges around 300, 500 and 200 hits expect draws
            // over 100, so about a fifth of draws pick nothing.
            var picked = manager.GetRandomObject(new List<RandomObjectWeighted> { new RandomObjectWeighted(a, 30), new RandomObjectWeighted(b, 50) });
            counts[picked == null ? "none" : picked.name]++;
        }
        Assert.InRange(counts["a"], 220, 380);
        Assert.InRange(counts["b"], 420, 580);
        Assert.InRange(counts["none"], 130, 270);
        // The first entry's running total already covers 100, so it wins every draw before b is
        // reached.
        Assert.Same(a, manager.GetRandomObject(new List<RandomObjectWeighted> { new RandomObjectWeighted(a, 100), new RandomObjectWeighted(b, 100) }));
    }

    [Fact]
    public void EnemySpawnerQueuesPastTheCapAndReleasesOneOnADeath()
    {
        Make<GameManager>("GameManager");
        var enemy = Host.Prefab("Enemy");
        var spawner = Make<EnemySpawner>("Spawner");
        spawner.prefabs.Add(new RandomObjectWeighted(enemy, 100));
        spawner.positions.Add(new GameObject("Point"));
        spawner.initialSpawnAmount = 5;
        spawner.maxEnemies = 2;
        // Long spawn intervals keep the timer from firing in the short run below, so only the
        // initial batch and the death release can add clones.
        spawner.minTimeBetweenSpawns = spawner.maxTimeBetweenSpawns = 100;
        Host.Frame();
        var spawned = Object.FindObjectsOfType<GameObject>().Where(g => g.name == "Enemy(Clone)").ToList();
        // Five were requested but the cap of two holds back the other three.
        Assert.Equal(2, spawned.Count);
        EventManager.EnemyDied(spawned[0]);
        Object.Destroy(spawned[0]);
        // The death frees one slot, so a queued enemy fills it and the count stays at two.
        Host.Run(0.1f);
        Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Enemy(Clone)"));
    }

    [Fact]
    public void WeaponSetterMatchesByNameSoACloneNameKeepsTheOldWeapon()
    {
        var partner = new GameObject("Partner");
        var motor = partner.AddComponent<CharacterMotor>();
        var hand = new GameObject("Hand_R");
        hand.transform.SetParent(partner.transform);
        var weapons = new GameObject("Weapons");
        weapons.transform.SetParent(hand.transform);
        var rifle = new GameObject("Rifle");
        rifle.transform.SetParent(weapons.transform);
        var left = new GameObject("Hand_L");
        left.transform.SetParent(partner.transform);
        new GameObject("Weapons").transform.SetParent(left.transform);
        var setter = partner.AddComponent<WeaponSetter>();
        // Adding the setter already hid the existing rifle.
        Assert.False(rifle.activeSelf);
        // The clone suffix makes the name differ from the child "Rifle", so no item is equipped.
        setter.SetWeaponRight(new GameObject("Rifle(Clone)"));
        Assert.Null(motor.Weapon.RightItem);
        setter.SetWeaponRight(new GameObject("Rifle"));
        Assert.Same(rifle, motor.Weapon.RightItem);
    }

    [Fact]
    public void DoorOpensForEnemiesOnly()
    {
        var door = Make<DoorOpenOnTrigger>("Door");
        door.openSpeed = 90;
        var trigger = door.gameObject.AddComponent<Collider>();
        trigger.isTrigger = true;
        var visitor = Make<Collider>("Player");
        visitor.transform.position = new Vector3(0, 0, 0.5f);
        Host.Run(0.5f);
        Assert.Equal(0, door.transform.eulerAngles.y);
        visitor.tag = "Enemy";
        // Leaving the trigger for one frame makes the next approach count as a new entry.
        visitor.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        visitor.transform.position = new Vector3(0, 0, 0.5f);
        Host.Run(0.5f);
        // At 90 degrees per second, half a second gives about 45 degrees; the range allows for
        // frame stepping.
        Assert.InRange(door.transform.eulerAngles.y, 30, 50);
    }
}
