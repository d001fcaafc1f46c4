/*
 * Runs the in-game HUD and menus as a singleton. LateUpdate reads LevelManager and the player each
 * frame to refresh ammo, partner health bars, timer, money and health fills. Pause, death, win,
 * settings and the weapon selector all go through BlockPlayerInput or UnBlockPlayerInput, which
 * set timeScale and toggle player input and the camera's mouse lock. Notifications arrive through
 * EventManager and show one at a time in a coroutine.
 */
using CoverShooter;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xamin;

public class GameCanvas : MonoBehaviour
{
    public static GameCanvas Instance;

    public CircleSelector weaponSelector;
    public GameObject weaponSelectorButtonPrefab;

    [Space]
    public TextMeshProUGUI moneyText;
    public TextMeshProUGUI bankMoneyText;

    [Space]
    public Image moneyImage;
    public Image bankMoneyImage;
    public Image healthImage;

    [Space]
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI moneyPerMinText;

    [Space]
    public GameObject notification;

    [Space]
    public TextMeshProUGUI ammoText;

    [Space]
    public List<GameObject> enemyHealthBars = new List<GameObject>();

    [Space]
    public GameObject pauseMenu;
    [Space]
    public GameObject wonMenu;
    [Space]
    public GameObject deathMenu;


    bl_AllOptionsPro AllSettings;
    /// <summary>
    /// The first canvas keeps Instance. Any later one destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        pauseMenu.SetActive(false);
        deathMenu.SetActive(false);
        wonMenu.SetActive(false);

        // This reads the player's inventory and grenade, so PlayerScript.Instance must exist
        // before this Start runs.
        SetWeaponSelectorImages();
        weaponSelector.gameObject.SetActive(false);

        notification.SetActive(false);

        EventManager.OnNewNotification += NewNotification;

        AllSettings = FindObjectOfType<bl_AllOptionsPro>();

        // The motor is cached here for the ammo readout in LateUpdate.
        motor = PlayerScript.Instance.gameObject.GetComponent<CharacterMotor>();
    }

    void NewNotification(string text, Color32 color, float time)
    {
        // Stopping the earlier coroutine keeps its pending timer from hiding the new notification
        // early, so a new message replaces the current one.
        StopAllCoroutines();
        StartCoroutine(showNewNotification(text, color, time));
    }

    IEnumerator showNewNotification(string text, Color32 color, float time)
    {
        notification.SetActive(true);
        notification.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = text;
        notification.transform.Find("Text").GetComponent<TextMeshProUGUI>().color = color;
        notification.GetComponent<Animator>().SetTrigger("Open");
        // WaitForSeconds uses scaled time, so it stalls while timeScale is 0.
        yield return new WaitForSeconds(time);
        notification.SetActive(false);
    }

    CharacterMotor motor;
    void LateUpdate()
    {
        // Escape only opens the menu. Closing goes through ClosePauseMenu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OpenPauseMenu();
        }

        if(LevelManager.Instance != null)
        {
            var levelManager = LevelManager.Instance;

            ammoText.text = motor.Weapon.RightItem.gameObject.GetComponent<Gun>().LoadedBulletsLeft + "/" + motor.Weapon.RightItem.gameObject.GetComponent<Gun>().MagazineSize;

            // Bar i shows partner i. Bars beyond the partner count are hidden.
            for (int i = 0; i < enemyHealthBars.Count; i++)
            {
                if(i < levelManager.partners.Count)
                {
                    enemyHealthBars[i].SetActive(true);

                    var partnerHealth = levelManager.partners[i].GetComponent<CharacterHealth>().Health;
                    var partnerMaxHealth = levelManager.partners[i].GetComponent<CharacterHealth>().MaxHealth;
                    var partnerName = levelManager.partners[i].GetComponent<CharacterName>().Name;

                    var healthBarImage = enemyHealthBars[i].transform.FindDeepChild("Slider").GetComponent<Image>();

                    enemyHealthBars[i].transform.FindDeepChild("Name Text").GetComponent<TextMeshProUGUI>().text = partnerName;
                    // The fill is the health ratio; for example, 30 of 120 fills 0.25.
                    healthBarImage.fillAmount = partnerHealth / partnerMaxHealth;
                }
                else
                {
                    enemyHealthBars[i].SetActive(false);
                }
            }

            // Minutes come from floor(timer/60) and seconds from timer%60, each padded to two
            // digits. A timer of 125.4 shows "02:05".
            timerText.text = Mathf.Floor(levelManager.timer / 60).ToString("00") + ":" + (levelManager.timer % 60).ToString("00");

            // Money is divided by elapsed time, giving money per second. At 1000 or more it is
            // shown in thousands, so 1234.5 becomes "1.23K".
            var moneyPerSec = levelManager.currentMoney / levelManager.timer;
            var moneyPerText = moneyPerSec.ToString("0");
            if(moneyPerSec >= 1000)
            {
                moneyPerText = (moneyPerSec / 1000).ToString("########.0#") + "K";
            }
            moneyPerMinText.text = moneyPerText  + " $/SEC";

            var currentMon = levelManager.currentMoney.ToString("0");
            if (levelManager.currentMoney >= 1000)
            {
                // The "0#" ending keeps one decimal and an optional second one, so 25000 shows
                // "25.0K".
                currentMon = (levelManager.currentMoney / 1000).ToString("#################.0#") + "K";
            }
            moneyText.text = "Money: " + currentMon + "$";

            var bankMon = levelManager.bankMoney.ToString("0");
            if (levelManager.bankMoney >= 1000)
            {
                bankMon = (levelManager.bankMoney / 1000).ToString("#################.0#") + "K";
            }
            bankMoneyText.text = "Bank money: " + bankMon + "$";

            // Both bars fill as a fraction of maxBankMoney.
            moneyImage.fillAmount = (levelManager.currentMoney / levelManager.maxBankMoney);
            bankMoneyImage.fillAmount = levelManager.bankMoney / levelManager.maxBankMoney;
        }

        if (PlayerScript.Instance != null)
        {
            var health = PlayerScript.Instance.GetComponent<CharacterHealth>();
            healthImage.fillAmount = (health.Health / health.MaxHealth);
        }
    }

    public void AllSettingsShowEvent()
    {
        BlockPlayerInput();
    }

    public void AllSettingsHideEvent()
    {
        UnBlockPlayerInput();
    }

    public void DeathUI()
    {
        BlockPlayerInput();
        deathMenu.SetActive(true);
    }

    public void WonUI()
    {
        BlockPlayerInput();
        wonMenu.SetActive(true);
    }

    /// <summary>
    /// Whether the selector object is active is what decides between opening and closing it.
    /// </summary>
    public void UseInputPressed()
    {
        if (!weaponSelector.gameObject.active)
        {
            OpenWeaponSelector();
        }else
        {
            CloseWeaponSelector();
        }
    }

    /// <summary>
    /// The weapon buttons pass slots 1 to 4 to inputWeapon, then close the selector, which also
    /// restores time and input.
    /// </summary>
    public void FirstWeaponPressed()
    {
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().inputWeapon(1);
        CloseWeaponSelector();
    }

    public void SecondWeaponPressed()
    {
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().inputWeapon(2);
        CloseWeaponSelector();
    }

    public void ThirdWeaponPressed()
    {
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().inputWeapon(3);
        CloseWeaponSelector();
    }

    public void ForthWeaponPressed()
    {
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().inputWeapon(4);
        CloseWeaponSelector();
    }

    public void GrenadePressed()
    {
        PlayerScript.Instance.GetComponent<ThirdPersonController>().InputTakeGrenade();
        CloseWeaponSelector();
    }

    public void OpenPauseMenu()
    {
        pauseMenu.SetActive(true);
        BlockPlayerInput();
    }

    public void ClosePauseMenu()
    {
        pauseMenu.SetActive(false);
        UnBlockPlayerInput();
    }

    public void PauseResumePressed()
    {
        ClosePauseMenu();
    }

    public void PauseSettingsPressed()
    {
        AllSettings.ShowMenu();
    }

    /// <summary>
    /// GameManager lives through scene loads, so it is destroyed and its Instance cleared before
    /// the menu scene loads.
    /// </summary>
    public void PauseMenuPressed()
    {
        GameManager.Instance.DestroyManager();
        PlayerScript.Instance.DestroyPlayer();
        SceneManager.LoadScene("Menu");
    }

    public void PauseQuitPressed()
    {
        Application.Quit();
    }

    /// <summary>
    /// Button 4 shows inventory weapon 0, buttons 0 to 2 show weapons 1 to 3, and button 3 shows
    /// the grenade. Both the selector's Xamin.Button image and the UI Image sprite are set.
    /// </summary>
    private void SetWeaponSelectorImages()
    {
        weaponSelector.Buttons[4].GetComponent<Xamin.Button>().image = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[0].Gun.Icon;
        weaponSelector.Buttons[4].GetComponent<UnityEngine.UI.Image>().sprite = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[0].Gun.Icon;

        weaponSelector.Buttons[0].GetComponent<Xamin.Button>().image = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[1].Gun.Icon;
        weaponSelector.Buttons[0].GetComponent<UnityEngine.UI.Image>().sprite = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[1].Gun.Icon;

        weaponSelector.Buttons[1].GetComponent<Xamin.Button>().image = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[2].Gun.Icon;
        weaponSelector.Buttons[1].GetComponent<UnityEngine.UI.Image>().sprite = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[2].Gun.Icon;
        weaponSelector.Buttons[2].GetComponent<Xamin.Button>().image = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[3].Gun.Icon;
        weaponSelector.Buttons[2].GetComponent<UnityEngine.UI.Image>().sprite = PlayerScript.Instance.GetComponent<CharacterInventory>().Weapons[3].Gun.Icon;

        weaponSelector.Buttons[3].GetComponent<Xamin.Button>().image = PlayerScript.Instance.GetComponent<CharacterMotor>().Grenade.Left.GetComponent<Grenade>().icon;
        weaponSelector.Buttons[3].GetComponent<UnityEngine.UI.Image>().sprite = PlayerScript.Instance.GetComponent<CharacterMotor>().Grenade.Left.GetComponent<Grenade>().icon;
    }

    private void OpenWeaponSelector()
    {
        weaponSelector.gameObject.SetActive(true);
        weaponSelector.Open();
        BlockPlayerInput();
        BlurView();
    }

    private void CloseWeaponSelector()
    {
        weaponSelector.Close();
        weaponSelector.gameObject.SetActive(false);
        UnBlockPlayerInput();
        UnBlurView();
    }

    /// <summary>
    /// A timeScale of 0 halts physics and scaled-time gameplay. Disabling ThirdPersonInput and
    /// setting lockInput on the camera's MouseLock stop player control while a menu is open.
    /// </summary>
    private void BlockPlayerInput()
    {
        Time.timeScale = 0;
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().enabled = false;
        GameCamera.Instance.GetComponent<MouseLock>().lockInput = true;
    }

    /// <summary>
    /// timeScale is set to exactly 1, whatever it was before, so any closing path (pause, selector,
    /// settings hide) resumes normal speed.
    /// </summary>
    private void UnBlockPlayerInput()
    {
        Time.timeScale = 1;
        PlayerScript.Instance.GetComponent<ThirdPersonInput>().enabled = true;
        GameCamera.Instance.GetComponent<MouseLock>().lockInput = false;
    }

    private void BlurView()
    {
    }

    private void UnBlurView()
    {
    }

    private void OnDisable()
    {
        UnBlurView();
    }

    /// <summary>
    /// The event is static, so without this it would keep calling a destroyed canvas.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.OnNewNotification -= NewNotification;
    }
}
