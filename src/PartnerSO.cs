/*
 * Asset holding one partner's name, prefab, weapon and maximum health, which
 * LevelManager.SpawnPartners and PartnerSelection read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Partner", menuName = "Scriptable Objects/New PartnerSO")]
public class PartnerSO : ScriptableObject
{
    [Header("Required")]
    public string Name = "";

    [Space]
    public GameObject Object;

    public GameObject Weapon;

    [Space]
    public float maxHealth = 1000;
}
