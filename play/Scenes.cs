// The engine's part of the game's scenes: builds "Menu" and the levels from the game's own classes,
// with stand-in prefabs and blank sprites, as the scene files would hold them.
using System.Linq;
using CoverShooter;
using SickscoreGames.HUDNavigationSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xamin;

public static class Scenes
{
    /// <summary>
    /// Maps each scene name to the method that builds it. Host.Load runs the builder found under a
    /// name, so the three level names all get the same scene from Level. Registering a name again
    /// replaces its builder.
    /// </summary>
    public static void Register()
    {
        Host.Register("Menu", Menu);
        foreach (var level in new[] { "Level1", "Level1Hard", "Tutorial" })
        {
            Host.Register(level, Level);
        }
    }

    /// <summary>
    /// Makes a named object and parents it when a parent is given. It then sets the world position
    /// to the parent's world position plus the offset, or to the offset alone when there is no
    /// parent. For example, a child of Player at (0, 0, -2) with no offset lands at (0, 0, -2). The
    /// offset is not turned by the parent's rotation.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent);
        }
        obj.transform.position = (parent != null ? parent.position : Vector3.zero) + position;
        return obj;
    }

    /// <summary>
    /// Creates a fresh object of that name with one new component of type T, and returns the
    /// component rather than the object.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// A sprite that carries only a name, enough for fields that need a sprite reference.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Sets the magazine size and the bullets left to the same count, so each gun starts with a
    /// full magazine. It also gives the gun a blank icon named after it.
    /// </summary>
    static GameObject Gun(string name, Transform parent, int magazine)
    {
        var gun = Add<Gun>(name, parent);
        gun.MagazineSize = gun.LoadedBulletsLeft = magazine;
        gun.Icon = Blank(name + " Icon");
        return gun.gameObject;
    }

    /// <summary>
    /// Builds the menu scene. It makes the GameManager with its sprites, colours and two partners,
    /// a player, a main camera with MenuManager, one selection spot per partner, the settings menu
    /// and an FPS display.
    /// </summary>
    static void Menu()
    {
        var manager = Add<GameManager>("GameManager");
        manager.moneyFXPrefab = Host.Prefab("Money FX");
        manager.hexGreySprite = Blank("Hex Grey");
        manager.hexRedSprite = Blank("Hex Red");
        manager.hexYellowSprite = Blank("Hex Yellow");
        manager.hexGreenSprite = Blank("Hex Green");
        manager.partnerHealthColor = new Color32(80, 200, 255, 255);
        manager.moneyOrderColor = new Color32(255, 200, 0, 255);
        manager.moneyColor = new Color32(0, 200, 0, 255);
        // Partner order matters: the index of each partner in this list decides which selection
        // spot it gets further down.
        manager.partners.Add(Partner("Alice", "Rifle", 800));
        manager.partners.Add(Partner("Bruno", "Shotgun", 1200));

        var player = Obj("Player", null, new Vector3(0, 0, -2));
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
        player.AddComponent<Rigidbody>();
        var health = player.AddComponent<CharacterHealth>();
        health.Health = health.MaxHealth = 1000;
        var inventory = player.AddComponent<CharacterInventory>();
        // Makes four guns as children of the player, each the right-hand item of a
        // WeaponDescription. The tuples give name and magazine size, so the Pistol holds 12 and
        // the Sniper 5.
        inventory.Weapons = new[] { ("Pistol", 12), ("Rifle", 30), ("Shotgun", 8), ("Sniper", 5) }.Select(g => new WeaponDescription { RightItem = Gun(g.Item1, player.transform, g.Item2) }).ToArray();
        var motor = player.AddComponent<CharacterMotor>();
        // Starts with the Pistol equipped. The 1-based weapon input indexes into this inventory
        // order, so Pistol is 1 and Sniper is 4.
        motor.Weapon = inventory.Weapons[0];
        motor.Grenade.Left = Add<Grenade>("Grenade", player.transform).gameObject;
        motor.Grenade.Left.GetComponent<Grenade>().icon = Blank("Grenade Icon");
        // Keeps the input and the controller in one array so the same two components are handed to
        // PlayerScript.componentsToHandle.
        var controls = new MonoBehaviour[] { player.AddComponent<ThirdPersonInput>(), player.AddComponent<ThirdPersonController>() };
        player.AddComponent<StepMovement>();
        player.AddComponent<PlayerScript>().componentsToHandle.AddRange(controls);
        // Builds Masks and Models groups under the player, each with three children. TrimEnd drops
        // the trailing s, which gives names such as Mask 1 and Model 3.
        foreach (var group in new[] { "Masks", "Models" })
        {
            var parent = Obj(group, player.transform);
            for (int i = 1; i <= 3; i++)
            {
                Obj(group.TrimEnd('s') + " " + i, parent.transform);
            }
        }

        Add<CharacterSelection>("Character Selection");
        var camera = Obj("Main Camera", null, new Vector3(0, 1.5f, -5));
        // Tagged MainCamera so that Camera.main finds it; that is the camera ScreenText reports.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The partner selection point sits at (10, 1.5, -3), between the two selection spots made
        // below.
        camera.AddComponent<MenuManager>().cameraPartnerSelectionPostion = Obj("Partner Selection Point", null, new Vector3(10, 1.5f, -3));
        for (int i = 0; i < manager.partners.Count; i++)
        {
            // Places the spots at x = 9 + 2i, so Alice's is at x = 9 and Bruno's at x = 11. Each
            // spot points at its own PartnerSO.
            Obj("Partner Selection " + (i + 1), null, new Vector3(9 + 2 * i, 0, 0)).AddComponent<PartnerSelection>().partnerSO = manager.partners[i];
        }
        Settings();
        Add<FPSDisplay>("FPS Display");
    }

    /// <summary>
    /// Builds a partner prefab with Host.Prefab and a PartnerSO that describes it. Each hand under
    /// Armature gets a Weapons holder with a Rifle and a Shotgun, so both hands carry the same two
    /// guns. The SO's Weapon is a separate empty prefab named after the weapon, not one of the guns
    /// on the hands.
    /// </summary>
    static PartnerSO Partner(string name, string weapon, float maxHealth)
    {
        var prefab = Host.Prefab("Partner " + name);
        prefab.AddComponent<Collider>();
        prefab.AddComponent<CharacterName>();
        prefab.AddComponent<CharacterHealth>();
        prefab.AddComponent<CharacterMotor>();
        var armature = Obj("Armature", prefab.transform);
        foreach (var hand in new[] { "Hand_R", "Hand_L" })
        {
            var weapons = Obj("Weapons", Obj(hand, armature.transform).transform);
            Gun("Rifle", weapons.transform, 30);
            Gun("Shotgun", weapons.transform, 8);
        }
        prefab.AddComponent<WeaponSetter>();
        prefab.AddComponent<PartnerScript>();
        Add<Canvas>("Health Canvas", prefab.transform);
        var partner = ScriptableObject.CreateInstance<PartnerSO>();
        // Sets both the asset name and the Name field to the partner's name.
        partner.name = partner.Name = name;
        partner.Object = prefab;
        partner.Weapon = Host.Prefab(weapon);
        partner.maxHealth = maxHealth;
        return partner;
    }

    /// <summary>
    /// Adds the settings menu with its window and title. The window starts inactive until ShowMenu
    /// turns it on. The menu is returned so Level can hook onto its show and hide events.
    /// </summary>
    static bl_AllOptionsPro Settings()
    {
        var settings = Add<bl_AllOptionsPro>("Settings");
        settings.window = Obj("Settings Window", settings.transform);
        Text("Settings Title", settings.window.transform, "SETTINGS");
        settings.window.SetActive(false);
        return settings;
    }

    /// <summary>
    /// Makes an object holding only a title text child; it serves for the pause, won and death
    /// panels.
    /// </summary>
    static GameObject Panel(string name, string title, Transform parent)
    {
        var panel = Obj(name, parent);
        Text(name + " Title", panel.transform, title);
        return panel;
    }

    /// <summary>
    /// Builds the scene used by every level name: level manager, entrances, partner spawn points,
    /// money orders, HUD, game camera, enemy spawner, photo mode and settings.
    /// </summary>
    static void Level()
    {
        var level = Add<LevelManager>("LevelManager");
        level.moneyGenerationRate = 12000;
        level.moneyCapacity = 1000;
        foreach (var z in new[] { 8f, -8f })
        {
            // The name reads the entrance count before this entrance is added, which gives
            // Entrance 0 and Entrance 1. Despite the loop variable's name, the values go on the x
            // axis, at 8 and -8.
            var entrance = Obj("Entrance " + level.entrances.Count, null, new Vector3(z, 0, 0));
            var trigger = entrance.AddComponent<Collider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(2, 2, 2);
            entrance.AddComponent<DoorOpenOnTrigger>().openSpeed = 90;
            level.entrances.Add(entrance);
        }
        for (int i = 0; i < 3; i++)
        {
            // Makes three spawn points at x = -2, 0 and 2, all at z = -4.
            level.partnerSpawnPoints.Add(Obj("Partner Spawn " + i, null, new Vector3(2 * i - 2, 0, -4)));
        }
        level.moneyOrdersParent = Obj("Money Orders").transform;
        foreach (var position in new[] { new Vector3(1, 0, -2), new Vector3(-4, 0, 3), new Vector3(4, 0, 3) })
        {
            // The number comes from the child count before the new order is parented, so the
            // orders are named Order 1 to Order 3. The parent sits at the origin, so the positions
            // given are world positions.
            var order = Obj("Order " + (level.moneyOrdersParent.childCount + 1), level.moneyOrdersParent, position).AddComponent<MoneyOrder>();
            order.orderCanvas = Add<Canvas>("Order Canvas", order.transform);
            order.completeText = Text("Complete Text", order.orderCanvas.transform);
            order.numberText = Text("Number Text", order.orderCanvas.transform);
            order.countdownText = Text("Countdown Text", order.orderCanvas.transform);
            order.countdownImage = Add<Image>("Countdown Image", order.orderCanvas.transform);
            order.hudIndicator = order.gameObject.AddComponent<HUDNavigationElement>();
        }

        var hud = Obj("Game Canvas");
        hud.layer = 5;
        hud.AddComponent<Canvas>();
        var canvas = hud.AddComponent<GameCanvas>();
        canvas.weaponSelector = Add<CircleSelector>("Weapon Wheel", hud.transform);
        // Adds five wheel buttons, each with a button and an image, to the selector's Buttons list
        // in order.
        for (int i = 1; i <= 5; i++)
        {
            var button = Obj("Wheel Button " + i, canvas.weaponSelector.transform);
            button.AddComponent<Xamin.Button>();
            button.AddComponent<Image>();
            canvas.weaponSelector.Buttons.Add(button);
        }
        canvas.moneyText = Text("Money Text", hud.transform);
        canvas.bankMoneyText = Text("Bank Money Text", hud.transform);
        canvas.timerText = Text("Timer Text", hud.transform);
        canvas.moneyPerMinText = Text("Money Per Sec Text", hud.transform);
        canvas.ammoText = Text("Ammo Text", hud.transform);
        canvas.moneyImage = Add<Image>("Money Bar", hud.transform);
        canvas.bankMoneyImage = Add<Image>("Bank Money Bar", hud.transform);
        canvas.healthImage = Add<Image>("Health Bar", hud.transform);
        canvas.notification = Obj("Notification", hud.transform);
        Text("Text", canvas.notification.transform);
        canvas.notification.AddComponent<Animator>();
        // Puts two bars into the canvas's enemyHealthBars list, each holding a Slider image and a
        // Name Text.
        for (int i = 1; i <= 2; i++)
        {
            var bar = Obj("Partner Bar " + i, hud.transform);
            Add<Image>("Slider", bar.transform);
            Text("Name Text", bar.transform);
            canvas.enemyHealthBars.Add(bar);
        }
        canvas.pauseMenu = Panel("Pause Menu", "PAUSED", hud.transform);
        canvas.wonMenu = Panel("Won Menu", "YOU WON", hud.transform);
        canvas.deathMenu = Panel("Death Menu", "YOU DIED", hud.transform);

        var camera = Obj("Game Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<GameCamera>();
        camera.AddComponent<MouseLock>();

        // Both enemy kinds share this one pickup prefab; Enemy sets each of them to drop between 1
        // and 3.
        var pickup = Host.Prefab("Health Pickup");
        pickup.AddComponent<HealthPickup>();
        pickup.AddComponent<Rigidbody>();
        pickup.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var spawner = Add<EnemySpawner>("Enemy Spawner");
        spawner.initialSpawnAmount = 2;
        spawner.maxEnemies = 6;
        spawner.minTimeBetweenSpawns = 3;
        spawner.maxTimeBetweenSpawns = 5;
        spawner.prefabs.Add(new RandomObjectWeighted(Enemy("Runner", pickup, false), 70));
        spawner.prefabs.Add(new RandomObjectWeighted(Enemy("Walker", pickup, true), 30));
        foreach (var z in new[] { 20f, -20f })
        {
            // Makes two spawn points, at x = 20 and x = -20.
            spawner.positions.Add(Obj("Spawn Point", null, new Vector3(z, 0, 0)));
        }

        var photo = Add<PlayerScreenshot>("Photo Mode");
        photo.screenshotCamera = Obj("Photo Camera", photo.transform, new Vector3(0, 2, -5));
        photo.screenshotCamera.AddComponent<Camera>();
        photo.screenshotCamera.AddComponent<ScreenshotTaker>();
        // The photo camera starts inactive. The game camera's MouseLock is added to photo mode's
        // componentsToHandle.
        photo.screenshotCamera.SetActive(false);
        photo.screenshotCanvas = Obj("Photo Canvas", photo.transform);
        photo.cameraEffectText = Text("Effect Text", photo.screenshotCanvas.transform);
        photo.componentsToHandle.Add(camera.GetComponent<MouseLock>());

        var settings = Settings();
        // Wires the settings events to the game canvas. ShowMenu activates the window and then
        // invokes onShow, which reaches AllSettingsShowEvent. HideMenu does the same for
        // AllSettingsHideEvent.
        settings.onShow.AddListener(canvas.AllSettingsShowEvent);
        settings.onHide.AddListener(canvas.AllSettingsHideEvent);
        Add<FPSDisplay>("FPS Display");
    }

    /// <summary>
    /// Builds an enemy prefab tagged Enemy with health, motor and brain. Waypointed enemies, the
    /// Walker here, get a NavMeshAgent with RunToEntranceWaypointed. The rest, the Runner, get
    /// RunToEntrance.
    /// </summary>
    static GameObject Enemy(string name, GameObject pickup, bool waypointed)
    {
        var enemy = Host.Prefab(name);
        enemy.tag = "Enemy";
        enemy.AddComponent<Collider>();
        enemy.AddComponent<CharacterHealth>();
        enemy.AddComponent<CharacterMotor>();
        enemy.AddComponent<FighterBrain>();
        if (waypointed)
        {
            enemy.AddComponent<NavMeshAgent>();
            enemy.AddComponent<RunToEntranceWaypointed>();
        }
        else
        {
            enemy.AddComponent<RunToEntrance>();
        }
        var script = enemy.AddComponent<EnemyScript>();
        script.healthPack = pickup;
        script.minHealthPackDrop = 1;
        script.maxHealthPackDrop = 3;
        return enemy;
    }
}
