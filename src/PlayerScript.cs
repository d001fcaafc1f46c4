/*
 * Keeps a single player object alive across scene loads and lets menus switch it between playable
 * and non-playable by toggling the listed components and child objects. It also posts one-time
 * notifications at half health and at death, and shows the death UI 1.5 seconds after Die is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public static PlayerScript Instance;

    public List<MonoBehaviour> componentsToHandle = new List<MonoBehaviour>();
    public List<GameObject> objectsToHandle = new List<GameObject>();

    private CoverShooter.CharacterMotor motor;
    private CoverShooter.CharacterHealth health;

    private bool notificationOnLowHealth = true;
    private bool notificationOnDead = true;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second player from a newly loaded scene destroys itself, leaving the persistent
            // one as Instance.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        // Only the active instance clears Instance, so a destroyed duplicate does not wipe the
        // reference.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start ()
    {
        motor = GetComponent<CoverShooter.CharacterMotor>();
        health = GetComponent<CoverShooter.CharacterHealth>();

        // Start runs once for this persistent object, so the time scale is reset to 1 only when
        // the player is first created.
        Time.timeScale = 1;
    }

    public void Die()
    {
        // The delay is in scaled time, so it stretches if Time.timeScale is lowered.
        Invoke(nameof(DieDelay), 1.5f);
    }

    private void DieDelay()
    {
        GameCanvas.Instance.DeathUI();
    }

    private void Update()
    {
        if(notificationOnLowHealth && health.Health / health.MaxHealth <= 0.5f)
        {
            notificationOnLowHealth = false;
            EventManager.NewNotification("You have less than 50% HP", GameManager.Instance.partnerHealthColor, GameManager.Instance.fastNotificationTime);
        }

        if (notificationOnDead && health.Health <= 0)
        {
            notificationOnDead = false;
            EventManager.NewNotification("You died!", GameManager.Instance.partnerHealthColor, GameManager.Instance.fastNotificationTime);
        }
    }

    /// <summary>
    /// SetAsPlayable and SetAsUnplayable act on the same lists with opposite values, so calling one
    /// after the other restores the listed state.
    /// </summary>
    public void SetAsPlayable()
    {
        foreach (MonoBehaviour obj in componentsToHandle)
        {
            obj.enabled = true;
        }

        foreach (GameObject obj in objectsToHandle)
        {
            obj.SetActive(true);
        }
    }

    public void SetAsUnplayable()
    {
        foreach (MonoBehaviour obj in componentsToHandle)
        {
            obj.enabled = false;
        }

        foreach (GameObject obj in objectsToHandle)
        {
            obj.SetActive(false);
        }
    }

    public void DestroyPlayer()
    {
        Destroy(gameObject);
    }
}
