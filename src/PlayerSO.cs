/*
 * An asset holding a player's object, mask and weapon references, created from the editor's asset
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player", menuName = "Scriptable Objects/New PlayerSO")]
public class PlayerSO : ScriptableObject
{
    public GameObject Object;
    public GameObject Mask;
    public GameObject Weapon;
}
