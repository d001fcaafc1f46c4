/*
 * Posts a one-time notification when this partner first drops to half health and another when it
 * dies, and copies partnerName onto the CharacterName component.
 */
using CoverShooter;
using UnityEngine;

public class PartnerScript : MonoBehaviour
{
    public bool notificationOnLowHealth = true;
    public bool notificationOnDead = true;

    [HideInInspector]
    public string partnerName = "Partner";
    private CoverShooter.CharacterHealth health;

    /// <summary>
    /// Start runs after LevelManager.SpawnPartners has assigned partnerName, so the spawned name is
    /// the one copied here.
    /// </summary>
    private void Start()
    {
        health = GetComponent<CoverShooter.CharacterHealth>();

        if (GetComponent<CoverShooter.CharacterName>())
        {
            GetComponent<CoverShooter.CharacterName>().Name = partnerName;
        }
    }

    private void Update()
    {
        // Each check fires once per flag; a hit that goes straight to 0 posts both messages in the
        // same frame.
        if (notificationOnLowHealth && health.Health / health.MaxHealth <= 0.5f)
        {
            notificationOnLowHealth = false;
            EventManager.NewNotification(partnerName + " has less than 50% HP", GameManager.Instance.partnerHealthColor, GameManager.Instance.fastNotificationTime);
        }

        if (notificationOnDead && health.Health <= 0)
        {
            notificationOnDead = false;
            EventManager.NewNotification(partnerName + " died!", GameManager.Instance.partnerHealthColor, GameManager.Instance.fastNotificationTime);
        }
    }
}
