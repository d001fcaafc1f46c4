using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CoverShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job, through the scenes as the start builds them, from the menu on.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this setup runs before each one, clearing the
    /// Host before the Menu scene is loaded.
    /// </summary>
    public JobTests()
    {
        Host.Clear();
        Scenes.Register();
        Host.Load("Menu");
        Host.Frame();
    }

    static T Find<T>() => Object.FindObjectOfType<T>();

    static void Play()
    {
        Find<MenuManager>().PlayPressed();
        // Two Host.Step intervals after PlayPressed is the wait the tests rely on for Level1 to be
        // loaded and running, as the menu-button test checks.
        Host.Run(2 * Host.Step);
    }

    static List<string> Alerts()
    {
        var alerts = new List<string>();
        // Adds a handler to the static OnNewNotification event that keeps only the text, so the
        // returned list fills in raise order as the test goes on.
        EventManager.OnNewNotification += (text, color, time) => alerts.Add(text);
        return alerts;
    }

    /// <summary>Removes the spawner and its enemies, then sends in its prefabs of the given kinds from x = 20.</summary>
    static GameObject[] OnlyEnemies(params int[] kinds)
    {
        var spawner = Find<EnemySpawner>();
        Object.FindObjectsOfType<EnemyScript>().ToList().ForEach(e => Object.Destroy(e.gameObject));
        Object.Destroy(spawner);
        // Each kind is an index into spawner.prefabs and every instance starts at (20, 0, 0) with
        // no rotation, in the order given: OnlyEnemies(0, 1) returns a prefab-0 enemy, then a
        // prefab-1 enemy.
        return kinds.Select(k => Object.Instantiate(spawner.prefabs[k].obj, new Vector3(20, 0, 0), Quaternion.identity)).ToArray();
    }

    [Fact]
    public void MenuStartsWithControlsOffAndEscapeOpensSettings()
    {
        // In the menu the player already exists with its ThirdPersonInput off; it is on once a
        // level loads, as the menu-button test checks.
        Assert.False(PlayerScript.Instance.GetComponent<ThirdPersonInput>().enabled);
        Host.Press("Escape");
        Host.Frame();
        Assert.Contains("Settings Title: SETTINGS", Host.ScreenText());
    }

    [Theory]
    [InlineData("PlayPressed", "Level1")]
    [InlineData("PlayHardPressed", "Level1Hard")]
    [InlineData("TutorialPressed", "Tutorial")]
    public void MenuButtonsLoadTheirLevelKeepingPlayerAndManager(string button, string scene)
    {
        var player = PlayerScript.Instance;
        // Calls the public parameterless method named by the data row through reflection; a name
        // MenuManager lacks makes GetMethod return null and the Invoke throw
        // NullReferenceException.
        typeof(MenuManager).GetMethod(button).Invoke(Find<MenuManager>(), null);
        Host.Run(2 * Host.Step);
        Assert.Equal(scene, Host.Scene);
        Assert.True(LevelManager.Instance && GameManager.Instance);
        Assert.Same(player, PlayerScript.Instance);
        Assert.True(player.GetComponent<ThirdPersonInput>().enabled);
        Assert.Equal("Game Camera", Camera.main.name);
    }

    [Fact]
    public void CharacterPreviewWrapsAndShowsOnlyTheSelectedMaskAndModel()
    {
        var selection = Find<CharacterSelection>();
        // From the first mask, PreviousMaskPressed wraps round to the last one, Mask 3, and
        // NextMaskPressed from there wraps back to index 0; only the chosen mask and model stay
        // active.
        selection.PreviousMaskPressed();
        selection.NextModelPressed();
        Host.Frame();
        Assert.Equal(new[] { "Mask 3" }, selection.masks.Where(m => m.activeSelf).Select(m => m.name));
        Assert.Equal(new[] { "Model 2" }, selection.models.Where(m => m.activeSelf).Select(m => m.name));
        selection.NextMaskPressed();
        Assert.Equal(0, selection.maskIndex);
        Assert.NotEqual(0, PlayerScript.Instance.transform.eulerAngles.y);
    }

    [Fact]
    public void PartnerPreviewPosesASpinningPartnerWithoutAiAndTheCameraGoesToIt()
    {
        // The partner preview is the one child of the PartnerSelection object; Single throws if
        // there are none or several.
        var preview = Find<PartnerSelection>().transform.Cast<Transform>().Single().gameObject;
        Assert.Equal(new[] { "CharacterMotor" }, preview.GetComponents<MonoBehaviour>().Where(m => m.enabled).Select(m => m.GetType().Name));
        Assert.False(preview.transform.FindDeepChild("Health Canvas").gameObject.activeSelf);
        var angle = preview.transform.eulerAngles.y;
        Find<MenuManager>().GoToPartnerSelection();
        Host.Run(2);
        Assert.NotEqual(angle, preview.transform.eulerAngles.y);
        Assert.Equal("(10.00, 1.50, -3.00)", Camera.main.transform.position.ToString());
    }

    [Fact]
    public void LevelSpawnsPartnersWithNameHealthAndWeapon()
    {
        Play();
        var partners = LevelManager.Instance.partners;
        // Partners are checked in spawn order: the first, Alice, with 800 health, the second,
        // Bruno, holding a Shotgun whose transform's grandparent is his Hand_R child.
        Assert.Equal(new[] { "Alice", "Bruno" }, partners.Select(p => p.GetComponent<CharacterName>().Name));
        Assert.Equal(800, partners[0].GetComponent<CharacterHealth>().Health);
        var weapon = partners[1].GetComponent<CharacterMotor>().Weapon.RightItem;
        Assert.Equal("Shotgun", weapon.name);
        Assert.Same(partners[1].transform.FindDeepChild("Hand_R"), weapon.transform.parent.parent);
        Assert.Contains("Name Text: Bruno", Host.ScreenText());
    }

    [Fact]
    public void MoneyOrdersFillRedYellowGreenAndTurnReadyAt95Percent()
    {
        Play();
        var order = LevelManager.Instance.moneyOrders[0];
        // Times add up from Play: red at 2 s, yellow and not yet ready at 4 s, then green, ready
        // and showing 1.0K at 5.1 s.
        Host.Run(2);
        Assert.Same(GameManager.Instance.hexRedSprite, order.countdownImage.sprite);
        Host.Run(2);
        Assert.Same(GameManager.Instance.hexYellowSprite, order.countdownImage.sprite);
        Assert.False(order.IsReady);
        Host.Run(1.1f);
        Assert.Same(GameManager.Instance.hexGreenSprite, order.countdownImage.sprite);
        Assert.True(order.IsReady);
        Assert.Equal("E TO COLLECT", order.completeText.text);
        Assert.Equal("1.0K", order.countdownText.text);
    }

    [Fact]
    public void CollectingPaysTheBankWithEachAlertOnceAndWinsAtZero()
    {
        Play();
        var level = LevelManager.Instance;
        // Bank and its maximum are both set to 2000, so two collections of 1000 each, 5.1 s apart,
        // bring it to exactly 0.
        level.bankMoney = level.maxBankMoney = 2000;
        var alerts = Alerts();
        Host.Run(5.1f);
        Host.Press("Use");
        Host.Frame();
        Assert.Equal(1000, level.bankMoney);
        Assert.Contains(Object.FindObjectsOfType<GameObject>(), g => g.name == "Money FX(Clone)");
        Host.Run(5.1f);
        Host.Press("Use");
        Host.Frame();
        Assert.Equal(new[] { "Only 1.0K $ to go!", "Only 1.0K $ to go!", "Only 0 $ to go!" }, alerts.Where(a => a.StartsWith("Only")));
        Assert.Equal(0, level.bankMoney);
        Assert.True(Find<GameCanvas>().wonMenu.activeSelf);
    }

    [Fact]
    public void OneDepositThatEmptiesAFullBankWins()
    {
        Play();
        var level = LevelManager.Instance;
        level.bankMoney = level.maxBankMoney = 1000;
        Host.Run(5.1f);
        Host.Press("Use");
        Host.Frame();
        Assert.True(Find<GameCanvas>().wonMenu.activeSelf);
    }

    [Fact]
    public void WeaponWheelOpensOnUsePausesAndEquipsThePick()
    {
        Play();
        var canvas = Find<GameCanvas>();
        Assert.Equal("Pistol Icon", canvas.weaponSelector.Buttons[4].GetComponent<Image>().sprite.name);
        Assert.Equal("Grenade Icon", canvas.weaponSelector.Buttons[3].GetComponent<Xamin.Button>().image.name);
        Host.Press("Use");
        Host.Frame();
        Assert.True(canvas.weaponSelector.gameObject.activeSelf);
        // Opening the wheel sets timeScale to 0 and locks the camera's input; picking a weapon
        // closes it and sets timeScale back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameCamera.Instance.GetComponent<MouseLock>().lockInput);
        canvas.SecondWeaponPressed();
        Host.Frame();
        Assert.False(canvas.weaponSelector.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("30/30", canvas.ammoText.text);
        canvas.GrenadePressed();
        Assert.True(PlayerScript.Instance.GetComponent<ThirdPersonController>().GrenadeInHand);
    }

    [Fact]
    public void HudShowsTimerMoneyBankAmmoAndHealth()
    {
        Play();
        // Worked values, read after 0.5 s: timer 125 s shows as 02:05, money 2500 as 2.5K$, and
        // health 600 as a bar fill of 0.60.
        LevelManager.Instance.timer = 125;
        LevelManager.Instance.currentMoney = 2500;
        PlayerScript.Instance.GetComponent<CharacterHealth>().Health = 600;
        Host.Run(0.5f);
        var screen = Host.ScreenText();
        Assert.Contains("Timer Text: 02:05", screen);
        Assert.Contains("Money Text: Money: 2.5K$", screen);
        Assert.Contains("Bank Money Text: Bank money: 50.0K$", screen);
        Assert.Contains("Money Per Sec Text: 20 $/SEC", screen);
        Assert.Contains("Ammo Text: 12/12", screen);
        Assert.Contains("Health Bar [fill 0.60]", screen);
    }

    [Fact]
    public void NotificationShowsItsTextAndColourThenHides()
    {
        Play();
        var notification = Find<GameCanvas>().notification;
        // Shown for 1 s: the Color32 red of 255 reaches the text as 1.0, and the box is still up
        // at 0.9 s and gone by 1.1 s.
        EventManager.NewNotification("Hello", new Color32(255, 0, 0, 255), 1);
        var text = notification.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>();
        Assert.Equal("Hello", text.text);
        Assert.Equal(1, text.color.r);
        Host.Run(0.9f);
        Assert.True(notification.activeSelf);
        Host.Run(0.2f);
        Assert.False(notification.activeSelf);
    }

    [Fact]
    public void PauseMenuResumesOpensSettingsAndGoesBackToTheMenu()
    {
        Play();
        var canvas = Find<GameCanvas>();
        Host.Press("Escape");
        Host.Frame();
        Assert.True(canvas.pauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        canvas.PauseResumePressed();
        Assert.False(canvas.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        canvas.PauseSettingsPressed();
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("SETTINGS", Host.ScreenText());
        Find<bl_AllOptionsPro>().HideMenu();
        Assert.Equal(1, Time.timeScale);
        canvas.PauseMenuPressed();
        Host.Run(2 * Host.Step);
        Assert.Equal("Menu", Host.Scene);
        Assert.Equal("Main Camera", Camera.main.name);
        Assert.False(PlayerScript.Instance.GetComponent<ThirdPersonInput>().enabled);
        Play();
        // Console.Out is swapped for a StringWriter only while one notification is raised after
        // going back to the menu and into the level again, and nothing may be written.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        EventManager.NewNotification("Hello", new Color32(255, 0, 0, 255), 1);
        Console.SetOut(console);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void PlayerAlertsAtHalfHealthAndDyingShowsTheDeathMenu()
    {
        Play();
        var alerts = Alerts();
        var health = PlayerScript.Instance.GetComponent<CharacterHealth>();
        // 400 raises the half-health alert within one frame; after health 0 the death menu is
        // still hidden at 1.4 s and shown by 1.6 s.
        health.Health = 400;
        Host.Frame();
        health.Health = 0;
        Host.Run(1.4f);
        Assert.False(Find<GameCanvas>().deathMenu.activeSelf);
        Host.Run(0.2f);
        Assert.True(Find<GameCanvas>().deathMenu.activeSelf);
        Assert.Equal(new[] { "You have less than 50% HP", "You died!" }, alerts);
    }

    [Fact]
    public void PartnerAlertsAtHalfHealthAndDeath()
    {
        Play();
        var alerts = Alerts();
        var health = LevelManager.Instance.partners[0].GetComponent<CharacterHealth>();
        health.Health = 300;
        Host.Frame();
        health.Health = 0;
        Host.Frame();
        Assert.Equal(new[] { "Alice has less than 50% HP", "Alice died!" }, alerts);
    }

    [Fact]
    public void EnemiesSpawnUpToTheCap()
    {
        Play();
        // Two enemies exist right after Play; 30 s later the count has reached the spawner's
        // maxEnemies.
        Assert.Equal(2, Object.FindObjectsOfType<EnemyScript>().Length);
        Host.Run(30);
        Assert.Equal(Find<EnemySpawner>().maxEnemies, Object.FindObjectsOfType<EnemyScript>().Length);
    }

    [Fact]
    public void DeadEnemyDropsHealthPacksAndIsRemovedAfterTenSeconds()
    {
        Play();
        var enemy = Find<EnemyScript>();
        enemy.GetComponent<CharacterHealth>().Health = 0;
        Host.Frame();
        Assert.InRange(Object.FindObjectsOfType<HealthPickup>().Length, 1, 2);
        Host.Run(9.9f);
        // The enemy still exists at 9.9 s and tests false by 10.1 s through Object's implicit
        // bool, which is false once destroyed.
        Assert.True(enemy);
        Host.Run(0.2f);
        Assert.False(enemy);
    }

    [Fact]
    public void HealthPacksDroppedNearThePlayerFlyToItAndHeal()
    {
        Play();
        var health = PlayerScript.Instance.GetComponent<CharacterHealth>();
        health.Health = 600;
        var enemy = OnlyEnemies(0)[0];
        // The dead enemy lies at (2, 0, -2), close to the player; within 2 s health must rise from
        // 600 into 700 to 1000 and no pack may be left.
        enemy.transform.position = new Vector3(2, 0, -2);
        enemy.GetComponent<CharacterHealth>().Health = 0;
        Host.Run(2);
        Assert.InRange(health.Health, 700, 1000);
        Assert.Empty(Object.FindObjectsOfType<HealthPickup>());
    }

    [Fact]
    public void RunnerRunsToTheClosestEntranceThenHandsOverToItsBrainAndWalkerHeadsForTheOrigin()
    {
        Play();
        var enemies = OnlyEnemies(0, 1);
        var runner = enemies[0];
        // The runner (prefab 0) keeps its FighterBrain off until it reaches (8, 0, 0) within 3 s;
        // by then the walker (prefab 1) is between x = 9 and 10.
        Host.Frame();
        Assert.False(runner.GetComponent<FighterBrain>().enabled);
        Host.Run(3);
        Assert.True(Vector3.Distance(runner.transform.position, new Vector3(8, 0, 0)) < 0.01f);
        Assert.True(runner.GetComponent<FighterBrain>().enabled);
        Assert.InRange(enemies[1].transform.position.x, 9, 10);
    }

    [Fact]
    public void EntranceDoorOpensForAnEnemyAndClosesWhenItLeaves()
    {
        Play();
        var door = LevelManager.Instance.entrances[0].transform;
        var runner = OnlyEnemies(0)[0];
        // Yaw is read in 0 to 360: open is 90 to 92, 40 to 55 half a second after the runner
        // leaves, closed at 0; the second half repeats this for a one-frame visit.
        Host.Run(4);
        Assert.InRange(door.eulerAngles.y, 90, 92);
        runner.transform.position = new Vector3(20, 0, 0);
        Host.Run(0.5f);
        Assert.InRange(door.eulerAngles.y, 40, 55);
        Host.Run(1);
        Assert.Equal(0, door.eulerAngles.y);
        runner.transform.position = door.position;
        Host.Frame();
        runner.transform.position = new Vector3(100, 0, 0);
        Host.Run(0.5f);
        Assert.InRange(door.eulerAngles.y, 40, 55);
        Host.Run(2);
        Assert.Equal(0, door.eulerAngles.y);
    }

    [Fact]
    public void PhotoModeSwapsTheCameraFreezesTimeAndSavesAPng()
    {
        Play();
        var folder = Directory.CreateTempSubdirectory().FullName;
        var working = Directory.GetCurrentDirectory();
        // The PNG lands in the working directory, so it points at a temporary folder and is put
        // back in finally even when an assertion fails.
        Directory.SetCurrentDirectory(folder);
        try
        {
            Host.Press("Screenshot");
            Host.Frame();
            Assert.Equal("Photo Camera", Camera.main.name);
            Assert.Equal(0, Time.timeScale);
            Host.Press("TakeScreenshot");
            Host.Frame();
            // The first four bytes of the only PNG written must be the standard PNG signature.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(Directory.GetFiles(folder, "*.png").Single()).Take(4));
            Host.Press("HideAllCanvas");
            Host.Frame();
            Assert.False(Find<GameCanvas>());
            Host.Press("Screenshot");
            Host.Frame();
            Assert.Equal("Game Camera", Camera.main.name);
            Assert.Equal(1, Time.timeScale);
            Assert.True(Find<GameCanvas>());
        }
        finally
        {
            Directory.SetCurrentDirectory(working);
        }
    }

    [Fact]
    public void FpsLabelShowsTheSmoothedFrameTime()
    {
        // No Play here: after 2 s in the menu the label reads 16.7 ms, which is 1000/60 rounded to
        // one decimal, for 60 frames a second.
        Host.Run(2);
        Assert.Contains("label: 16.7 ms (60 fps)", Host.ScreenText());
    }

    [Fact]
    public void PlayerStepsUpOntoALowLedge()
    {
        Play();
        var player = PlayerScript.Instance.transform;
        // A solid box 1 wide and 0.6 high, centred 0.8 ahead on x and 0.1 down, spans x +0.3 to
        // +1.3 and y -0.4 to +0.2 from the player; one frame later upward velocity is 1, and after
        // 0.5 s the player is above 0.3.
        var ledge = new GameObject("Ledge").AddComponent<Collider>();
        ledge.size = new Vector3(1, 0.6f, 1);
        ledge.transform.position = player.position + new Vector3(0.8f, -0.1f, 0);
        Host.Frame();
        Assert.Equal(1, player.GetComponent<Rigidbody>().velocity.y);
        Host.Run(0.5f);
        Assert.True(player.position.x > 0 && player.position.y > 0.3f);
    }

    [Fact]
    public void RestartLaunchesTheExecutableBesideTheDataFolderAndQuits()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var executable = Path.Combine(folder, "Game.x86_64");
        var marker = Path.Combine(folder, "started");
        // Game.x86_64 is a shell script beside the Game_Data folder that only creates the marker
        // file when run.
        File.WriteAllText(executable, "#!/bin/sh\ntouch '" + marker + "'\n");
        // SetUnixFileMode makes the script executable; it throws PlatformNotSupportedException on
        // Windows, so this test needs a Unix system.
        File.SetUnixFileMode(executable, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Application.dataPath = Directory.CreateDirectory(Path.Combine(folder, "Game_Data")).FullName;
        try
        {
            GameManager.RestartGame();
        }
        finally
        {
            Application.dataPath = null;
        }
        Assert.True(Host.Quit);
        // The launched process runs on its own, so the marker is polled every 100 ms for up to 5
        // s.
        for (int i = 0; i < 50 && !File.Exists(marker); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(File.Exists(marker));
    }
}
