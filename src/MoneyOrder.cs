/*
 * Represents one money order. It fills up over time at a rate and capacity derived from
 * LevelManager's settings and shows its fill on a world-space canvas turned away from the player.
 * LevelManager.Update collects it when Use is pressed nearby while IsReady is set. Collecting
 * calls Reset, which pays the stored amount into LevelManager.GainMoney, empties the order,
 * recomputes the rates and restarts the fill loop; then the money effect is spawned.
 */
using SickscoreGames.HUDNavigationSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MoneyOrder : MonoBehaviour
{
    [Header("UI References")]
    public Canvas orderCanvas;
    public TextMeshProUGUI completeText;
    public TextMeshProUGUI numberText;
    public TextMeshProUGUI countdownText;
    public Image countdownImage;
    public HUDNavigationElement hudIndicator;

    [Header("Settings")]
    public float updateEveryXSeconds = 1;
    public float rateMultiplier = 1;
    public float capacityMultiplier = 1;

    /// <summary>
    /// True once the order is at least 95% full; set each frame in Update and read by LevelManager.
    /// </summary>
    [HideInInspector] public bool IsReady = false;
    private bool canPostNotification = true;

    private float generationRate;
    private float capacity;
    private float moneyPerSecond;
    private float moneyStored;

    private float maxTimer;
    private float timer;

    private void Start()
    {
        Reset();
    }

    private void Update()
    {
        numberText.text = gameObject.name;

        if (PlayerScript.Instance)
        {
            Vector3 pos = PlayerScript.Instance.transform.position;
            // Looking at the point mirrored through the order turns the canvas's forward axis away
            // from the player, which is the direction a world-space canvas must face to read
            // correctly from the player's side.
            orderCanvas.transform.LookAt(2 * transform.position - pos);

            timer -= Time.deltaTime;

            // Clamped here, so MoneyGainLoop may overshoot between frames but the displayed value
            // never exceeds capacity.
            if (moneyStored >= capacity)
            {
                moneyStored = capacity;
            }

            if (moneyStored / capacity < 0.95f)
            {
                completeText.text = "";
                IsReady = false;
            }
            else
            {
                IsReady = true;
                completeText.text = "E TO COLLECT";

                // The full notification is posted once per fill; Reset re-arms it.
                if (canPostNotification)
                {
                    canPostNotification = false;
                    EventManager.NewNotification(gameObject.name + " full!", GameManager.Instance.moneyOrderColor, GameManager.Instance.fastNotificationTime);
                }
            }

            if (GameManager.Instance)
            {
                countdownImage.fillAmount = moneyStored / capacity;

                if (moneyStored / capacity < 0.5f)
                {
                    countdownImage.sprite = GameManager.Instance.hexRedSprite;
                }
                else if (moneyStored / capacity < 0.95f)
                {
                    countdownImage.sprite = GameManager.Instance.hexYellowSprite;
                }
                else
                {
                    countdownImage.sprite = GameManager.Instance.hexGreenSprite;
                }

                // The all-# format prints nothing for zero, so the label is blank right after a
                // collection. From 1000 upward the label shows thousands, e.g. 2500 gives 2.5K.
                string moneyString = moneyStored.ToString("#########");
                if(moneyStored >= 1000)
                {
                    moneyString = (moneyStored / 1000).ToString("#######.0#") + "K";
                }
                countdownText.text = moneyString;
            }
        }
    }

    public void UseInputPressed()
    {
        GameObject moneyFXobj = GameManager.Instance.moneyFXPrefab;
        Vector3 moneyFXPos = transform.position + Vector3.up * 1.5f;
        Reset();

        Instantiate(moneyFXobj, moneyFXPos, Quaternion.identity);
    }

    private void MoneyGainLoop()
    {
        float generationToAdd = moneyPerSecond * updateEveryXSeconds;
        moneyStored += generationToAdd;
    }

    private void Reset()
    {
        // Stops the previous fill loop, so restarting it below never leaves two loops running.
        CancelInvoke();
        canPostNotification = true;

        generationRate = LevelManager.Instance.moneyGenerationRate * rateMultiplier;
        capacity = LevelManager.Instance.moneyCapacity * capacityMultiplier;
        // generationRate is per minute: with a rate of 600 and a capacity of 3000, moneyPerSecond
        // is 10 and timer is 300 seconds to fill.
        moneyPerSecond = generationRate / 60;
        timer = capacity / generationRate * 60;
        maxTimer = timer;

        // Pays out before zeroing; on the first call from Start, moneyStored is 0, so the bank is
        // unchanged.
        LevelManager.Instance.GainMoney(moneyStored);
        moneyStored = 0;

        // The first tick comes one second after Reset, then one every updateEveryXSeconds, each
        // adding moneyPerSecond times that interval.
        InvokeRepeating(nameof(MoneyGainLoop), 1, updateEveryXSeconds);
    }
}
