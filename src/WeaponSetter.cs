/*
 * Equips a character from weapon objects already parented under its hands, matched by name. Awake
 * empties the motor's right, left and shield slots and deactivates every child of each hand's
 * Weapons container; the Set methods then store the matching child in the motor's slot.
 */
using CoverShooter;
using UnityEngine;

public class WeaponSetter : MonoBehaviour
{
    Transform weaponsLeft;
    Transform weaponsRight;
    CharacterMotor motor;

    void Awake()
    {
        // Awake must run before either Set method, since it fills the motor and both containers
        // they read.
        motor = GetComponent<CharacterMotor>();
        if (motor.Weapon.RightItem)
        {
            motor.Weapon.RightItem = null;
        }
        if (motor.Weapon.LeftItem)
        {
            motor.Weapon.LeftItem = null;
        }
        if (motor.Weapon.Shield)
        {
            motor.Weapon.Shield = null;
        }

        weaponsRight =  gameObject.transform.FindDeepChild("Hand_R").transform.Find("Weapons");
        weaponsLeft = gameObject.transform.FindDeepChild("Hand_L").transform.Find("Weapons");

        //Disabilito tutti i child di weaponsRight
        foreach (Transform item in weaponsRight)
        {
            item.gameObject.SetActive(false);
        }

        //Disabilito tutti i child di weaponsLeft
        foreach (Transform item in weaponsLeft)
        {
            item.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Only the passed object's name is used; the first child with that name wins, and with no
    /// match the right slot keeps its value.
    /// </summary>
    public void SetWeaponRight(GameObject newWeapon)
    {
        foreach (Transform weapon in weaponsRight)
        {
            if (weapon.name == newWeapon.name)
            {
                weapon.gameObject.SetActive(false);
                motor.Weapon.RightItem = weapon.gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Same lookup as SetWeaponRight, but over the left hand's container and slot.
    /// </summary>
    public void SetWeaponLeft(GameObject newWeapon)
    {
        foreach (Transform weapon in weaponsLeft)
        {
            if (weapon.name == newWeapon.name)
            {
                weapon.gameObject.SetActive(false);
                motor.Weapon.LeftItem = weapon.gameObject;
                break;
            }
        }
    }
}
