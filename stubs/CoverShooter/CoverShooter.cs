// Stand-in for the CoverShooter third-person shooter framework: the character, weapon, camera and
// AI components the scripts use. Its AI, cover, animation and combat are not rebuilt; motors walk
// straight to where they are sent and health sends Die when it runs out.
using System;
using UnityEngine;

namespace CoverShooter
{
    public struct WeaponDescription
    {
        public GameObject RightItem;
        public GameObject LeftItem;
        public GameObject Shield;

        public Gun Gun => RightItem ? RightItem.GetComponent<Gun>() : null;
    }

    public struct GrenadeDescription
    {
        public GameObject Left;
    }

    public class CharacterMotor : MonoBehaviour
    {
        public WeaponDescription Weapon;
        public GrenadeDescription Grenade;
        const float Speed = 5;
        Vector3? runTarget;
        bool faceWalkDirection;

        void ToRunTo(Vector3 position) => runTarget = position;

        void ToFaceWalkDirection() => faceWalkDirection = true;

        void Update()
        {
            if (runTarget.HasValue)
            {
                if (faceWalkDirection)
                {
                    transform.LookAt(new Vector3(runTarget.Value.x, transform.position.y, runTarget.Value.z));
                }
                transform.position = Vector3.MoveTowards(transform.position, runTarget.Value, Speed * Time.deltaTime);
            }
        }
    }

    public class CharacterHealth : MonoBehaviour
    {
        public float Health = 100;
        public float MaxHealth = 100;
        bool dead;

        public void Heal(float amount) => Health = Math.Min(MaxHealth, Health + amount);

        void Update()
        {
            if (!dead && Health <= 0)
            {
                dead = true;
                gameObject.SendMessage("Die", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class CharacterName : MonoBehaviour
    {
        public string Name;
    }

    public class Gun : MonoBehaviour
    {
        public int LoadedBulletsLeft;
        public int MagazineSize;
        public Sprite Icon;
    }

    public class Grenade : MonoBehaviour
    {
        public Sprite icon;
    }

    public class CharacterInventory : MonoBehaviour
    {
        public WeaponDescription[] Weapons = new WeaponDescription[0];
    }

    public class ThirdPersonInput : MonoBehaviour
    {
        /// <summary>Equips the inventory's n-th weapon (1-based) into the motor.</summary>
        public void inputWeapon(int index) => GetComponent<CharacterMotor>().Weapon = GetComponent<CharacterInventory>().Weapons[index - 1];
    }

    public class ThirdPersonController : MonoBehaviour
    {
        public bool GrenadeInHand;

        public void InputTakeGrenade() => GrenadeInHand = true;
    }

    public class MouseLock : MonoBehaviour
    {
        public bool lockInput;
    }

    public class FighterBrain : MonoBehaviour
    {
    }

    public class AIBase : MonoBehaviour
    {
        /// <summary>Sends an AI message to the scripts of this object.</summary>
        public void Message(string name) => gameObject.SendMessage(name, null, SendMessageOptions.DontRequireReceiver);

        public void Message(string name, object value) => gameObject.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>The framework's camera; the scripts find it outside the namespace.</summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera Instance;

    void Awake() => Instance = this;
}
