/*
 * Runs one level: it holds the bank's remaining money, collects the MoneyOrder components found
 * under moneyOrdersParent, spawns the chosen partners at random spawn points and counts elapsed
 * seconds. Money flows from MoneyOrder.Reset into GainMoney. GainMoney moves it from bankMoney to
 * currentMoney and posts a notification the first time the bank falls to 75%, 50% and 25% of its
 * starting amount. It ends the level when the bank reaches zero. Instance is set in Awake, which
 * runs before Start, so MoneyOrder, RunToEntrance and other scripts can reach it from their Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    [HideInInspector] public float currentMoney;
    /// <summary>
    /// Starting bank amount, copied from bankMoney in Awake; the notification thresholds in
    /// GainMoney are ratios against it.
    /// </summary>
    [HideInInspector] public float maxBankMoney;
    public float bankMoney = 50000;
    public float moneyGenerationRate;
    public float moneyCapacity;
    public List<GameObject> entrances = new List<GameObject>();
    [Space]
    public List<GameObject> partnerSpawnPoints = new List<GameObject>();
    public Transform moneyOrdersParent;
    [HideInInspector] public List<MoneyOrder> moneyOrders = new List<MoneyOrder>();
    [HideInInspector] public List<GameObject> partners = new List<GameObject>();

    /// <summary>
    /// Whole seconds since Start, raised by TimerUpdate once per second of scaled time, so it slows
    /// down along with Time.timeScale.
    /// </summary>
    [HideInInspector] public float timer;

    /// <summary>
    /// Each flag lets its threshold notification fire once; GainMoney clears it when the message is
    /// posted.
    /// </summary>
    private bool notification75 = true;
    private bool notification50 = true;
    private bool notification25 = true;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        maxBankMoney = bankMoney;
    }

    private void Start ()
    {
        SpawnPartners();
        // Orders are gathered in child order, which is also the order Update checks them in when
        // Use is pressed.
        foreach(Transform child in moneyOrdersParent)
        {
            moneyOrders.Add(child.gameObject.GetComponent<MoneyOrder>());
        }

        InvokeRepeating(nameof(TimerUpdate), 0, 1);

        GameCamera.Instance.transform.position = Vector3.up * 2;
    }

    private void TimerUpdate()
    {
        timer++;
    }

    private void Update ()
    {
        if (bl_Input.GetKeyDown("Use"))
        {
            // The first order in range that is ready is collected and the method returns; only
            // when none qualifies does the press go to GameCanvas.
            foreach (MoneyOrder order in moneyOrders)
            {
                if (Vector3.Distance(PlayerScript.Instance.transform.position, order.transform.position) < GameManager.Instance.useRange)
                {
                    if (order.IsReady)
                    {
                        order.UseInputPressed();
                        return;
                    }
                }
            }
            GameCanvas.Instance.UseInputPressed();
        }
    }

    public void GainMoney(float amount)
    {
        bankMoney -= amount;
        currentMoney += amount;

        // The checks run from 25% up to 75%, so a single large gain that drops the bank from 100%
        // to 20% posts all three messages in one call, lowest first. With the default 50000, the
        // 25% mark is 12500.
        if (bankMoney / maxBankMoney <= 0.25 && notification25)
        {
            notification25 = false;

            string bankmoneyString = bankMoney.ToString("0");
            if (bankMoney >= 1000)
            {
                // Amounts of 1000 or more are shown in thousands with one or two decimals, e.g.
                // 40000 becomes 40.0K and 12500 becomes 12.5K; smaller amounts are rounded to
                // whole units.
                bankmoneyString = (bankMoney / 1000).ToString("#################.0#") + "K";
            }
            EventManager.NewNotification("Only " + bankmoneyString + " $ to go!", GameManager.Instance.moneyColor, GameManager.Instance.fastNotificationTime);
        }
        if (bankMoney / maxBankMoney <= 0.5 && notification50)
        {
            notification50 = false;

            string bankmoneyString = bankMoney.ToString("0");
            if (bankMoney >= 1000)
            {
                bankmoneyString = (bankMoney / 1000).ToString("#################.0#") + "K";
            }
            EventManager.NewNotification("Only " + bankmoneyString + " $ to go!", GameManager.Instance.moneyColor, GameManager.Instance.fastNotificationTime);
        }
        if (bankMoney / maxBankMoney <= 0.75 && notification75)
        {
            notification75 = false;

            string bankmoneyString = bankMoney.ToString("0");
            if (bankMoney >= 1000)
            {
                bankmoneyString = (bankMoney / 1000).ToString("#################.0#") + "K";
            }
            EventManager.NewNotification("Only " + bankmoneyString + " $ to go!", GameManager.Instance.moneyColor, GameManager.Instance.fastNotificationTime);
        }
        // Overshoot is clamped so the bank never holds a negative amount when the win screen
        // appears.
        if(bankMoney <= 0)
        {
            bankMoney = 0;

            LevelEndSucces();
        }
    }

    public GameObject GetClosestEntrance(Vector3 currentPos)
    {
        GameObject closest = null;
        // Squared distances are compared, which gives the same ordering as real distances without
        // a square root. An empty list returns null, and on a tie the earlier entrance wins.
        float distance = Mathf.Infinity;

        foreach (GameObject entrance in entrances)
        {
            Vector3 diff = entrance.transform.position - currentPos;
            float curDistance = diff.sqrMagnitude;

            if (curDistance < distance)
            {
                closest = entrance;
                distance = curDistance;
            }
        }

        return closest;
    }

    public void LevelEndSucces()
    {
        // Time is slowed to 5% instead of stopped, so scaled-time effects keep moving behind the
        // win UI.
        Time.timeScale = 0.05f;
        GameCanvas.Instance.WonUI();
    }

    public void SpawnPartners()
    {
        foreach(PartnerSO partner in GameManager.Instance.partners)
        {
            // Each spawn point is removed once used, so no two partners share one. This needs at
            // least as many points as GameManager lists partners, and the list stays shorter
            // afterwards.
            GameObject spawnPoint = partnerSpawnPoints[Random.Range(0, partnerSpawnPoints.Count)];
            partnerSpawnPoints.Remove(spawnPoint);

            GameObject obj = Instantiate(partner.Object, spawnPoint.transform.position, Quaternion.identity);
            // The name is set on both CharacterName and PartnerScript, and health is filled to the
            // partner's maximum.
            obj.GetComponent<CoverShooter.CharacterName>().Name = partner.Name;

            PartnerScript script = obj.GetComponent<PartnerScript>();
            script.partnerName = partner.Name;

            obj.GetComponent<CoverShooter.CharacterHealth>().MaxHealth = partner.maxHealth;
            obj.GetComponent<CoverShooter.CharacterHealth>().Health = partner.maxHealth;

            obj.GetComponent<WeaponSetter>().SetWeaponRight(partner.Weapon);

            partners.Add(obj);
        }
    }
}
