/*
 * Static events pass enemy deaths and on-screen notifications between scripts. Each raise method
 * checks for subscribers first, because invoking an event with none attached throws a
 * NullReferenceException.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public delegate void EnemyDeath(GameObject enemy);

    public static event EnemyDeath OnEnemyDeath;

    public static void EnemyDied(GameObject enemy)
    {
        if (OnEnemyDeath != null)
        {
            OnEnemyDeath(enemy);
        }
    }

    public delegate void Notification(string text, Color32 color, float time);

    public static event Notification OnNewNotification;

    public static void NewNotification(string text, Color32 color, float time)
    {
        if(OnNewNotification != null)
        {
            OnNewNotification(text, color, time);
        }
    }
}
