// The game scene, built as Unity would load it: every script of src/ on the engine stand-in, wired
// as their fields and comments say, private [SerializeField] fields set as the inspector would.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// GameScene builds the whole playable scene in its constructor and keeps references to the objects
/// the host reads back after each frame: ships, health bars, weapon displays, the end screen, the
/// scrolling layers and the skybox controls.
/// </summary>
public class GameScene
{
    /// <summary>The scene loaded last.</summary>
    public static GameScene Current;

    /// <summary>
    /// Each array is indexed by player, with 0 for P1 and 1 for P2. Both ships are built whatever
    /// the player count, and Program.Status reports a ship as gone once its GameObject no longer
    /// tests true.
    /// </summary>
    public readonly GameObject[] ships = new GameObject[2];
    public readonly Image[] healthBars = new Image[2];
    public readonly RectTransform[] weaponDisplays = new RectTransform[2];
    public readonly Image[] portraits = new Image[2];
    public InputManager inputManager;
    public GameObject camera, endScreen, background, cloudsX, cloudsY;
    public MobSpawner spawner;
    public Dropdown skyboxDropdown;
    public SkyboxChanger skyboxChanger;
    public SkyboxRotator skyboxRotator;

    /// <summary>
    /// Hands on the player count as a menu would, then loads the game scene as scene 0, so that
    /// SceneManager.LoadScene(0) loads it again.
    /// </summary>
    public static void Start(int players, bool inputTest = false)
    {
        // Reset clears every object, time and input first, so a second Start begins from an empty
        // world rather than adding to the last one.
        Engine.Reset();
        // The PlayerAmount object is made before LoadScene, outside the scene the constructor
        // builds, as a menu scene would leave it behind.
        new GameObject("PlayerAmount").AddComponent<PlayerAmount>().playerAmount = players;
        // The registered factory sets Current on every load, so a reload through
        // SceneManager.LoadScene(0) replaces Current with a fresh scene. Program reads
        // GameScene.Current anew for each input line.
        SceneManager.Register(0, () => Current = new GameScene(inputTest));
        SceneManager.LoadScene(0);
    }

    GameScene(bool inputTest)
    {
        // CameraShake takes its rest position from the camera's position in Awake, so Make places
        // the camera at z -10 before the shake script is added.
        camera = Make("Main Camera", null, new Vector3(0, 0, -10));
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        var pixelPerfect = camera.AddComponent<PixelPerfectCamera>();
        pixelPerfect.retroSnap = true;
        // 16 pixels per unit matches the ship sprite's pixelsPerUnit.
        pixelPerfect.assetsPixelsPerUnit = 16;

        // InputManager comes before the ships, so that its Start runs before theirs.
        inputManager = Make("InputManager").AddComponent<InputManager>();
        // InputNames gives five names per player, such as "P1Horizontal" and "P1Fire". The host
        // holds these names in its "FRAMES NAME=VALUE" lines.
        inputManager.player1Inputs = InputNames("P1");
        inputManager.player2Inputs = InputNames("P2");
        var canvas = Make("Canvas");
        endScreen = Make("End Screen", canvas.transform);
        // The end screen starts inactive, and Status reports "shows" only once its activeSelf
        // turns true.
        endScreen.SetActive(false);
        inputManager.endHolder = endScreen;

        // As a prefab, the explosion is never run by frames; it is shared by every bullet, both
        // ships' health and every enemy.
        var explosion = Engine.Prefab(Make("Explosion"));
        var boom = new AudioClip { name = "Explosion" };
        // Index order matters: it matches maxAmmo, maxBulletCooldowns, shootEmitter1 to 3 and
        // shootSFX. 0 is Bullet (speed 12, damage 10), 1 is SMG (16, 4) and 2 is LMG (4, 25, with
        // rampSpeed).
        var guns = new[]
        {
            PlayerBullet("Bullet", 12, 10, false, explosion),
            PlayerBullet("SMG Bullet", 16, 4, false, explosion),
            PlayerBullet("LMG Bullet", 4, 25, true, explosion),
        };
        // The order is default, damaged, low, as assigned to the health script below.
        var faces = new[] { new Sprite { name = "Face" }, new Sprite { name = "Hurt Face" }, new Sprite { name = "Low Face" } };
        // The pivot is in pixels; at 16 per unit, (8.5, 8) sits near the middle of a 16-pixel
        // sprite.
        var shipSprite = new Sprite { name = "Ship", pivot = new Vector2(8.5f, 8), pixelsPerUnit = 16 };
        var diseases = new PlayerDisease[2];
        for (int i = 0; i < 2; i++)
        {
            var weaponObject = Make($"P{i + 1} Weapon", canvas.transform);
            // The object is created with a RectTransform so the cast gives a non-null
            // RectTransform. Status reads its anchoredPosition.y as the weapon shown.
            weaponDisplays[i] = new GameObject($"P{i + 1} Weapon Display", typeof(RectTransform)).transform as RectTransform;
            weaponDisplays[i].SetParent(weaponObject.transform);
            var portrait = Make($"P{i + 1} Portrait", canvas.transform);
            portraits[i] = portrait.AddComponent<Image>();
            portraits[i].sprite = faces[0];
            // Four Images: the frame, its back, the red bar behind and the front bar.
            var healthBar = Make($"P{i + 1} Health Bar", canvas.transform);
            healthBar.AddComponent<Image>();
            foreach (var part in new[] { "Back", "Red", "Front" })
                Make(part, healthBar.transform).AddComponent<Image>();
            // The frame's own Image comes first, then Back, Red and Front in creation order, so
            // index 3 is the front bar. Status prints its fillAmount as the ship's health.
            healthBars[i] = healthBar.GetComponentsInChildren<Image>()[3];

            // Both ships start at x -6, P1 at y 1.5 and P2 at y -1.5.
            var ship = ships[i] = Make($"Player{i + 1}", null, new Vector3(-6, i == 0 ? 1.5f : -1.5f));
            ship.tag = "Player";
            // The ship is a solid 1 by 0.6 box. Against other solid boxes Engine.Physics sends it
            // OnCollisionEnter; against triggers such as bullets and walls it gets trigger
            // messages.
            Body(ship, new Vector3(1, 0.6f, 1), false);
            ship.AddComponent<PlayerInfo>().playerID = i;

            var movement = ship.AddComponent<PlayerMovement>();
            movement.maxVelocity = 5;
            movement.thrusters = Make("Thrusters", ship.transform, new Vector3(-0.4f, 0));
            movement.thrusterEffect = Make("Thruster Flame", movement.thrusters.transform, new Vector3(-0.3f, 0));
            Make("Flame Top", movement.thrusterEffect.transform, new Vector3(0, 0.15f));
            Make("Flame Bottom", movement.thrusterEffect.transform, new Vector3(0, -0.15f));

            var shooting = ship.AddComponent<PlayerShooting>();
            // Ammo per weapon, in the same index order as guns.
            shooting.maxAmmo = new[] { 100, 200, 50 };
            shooting.bulletTypes = guns;
            shooting.maxBulletCooldowns = new[] { 0.25f, 0.1f, 0.5f };
            shooting.bulletPivot = Make("Bullet Pivot", ship.transform, new Vector3(0.7f, 0)).transform;
            shooting.emitterPivot = Make("Emitter Pivot", ship.transform, new Vector3(0.6f, 0)).transform;
            shooting.diff = 50;
            shooting.arms = Make("Arms", ship.transform);
            shooting.shootEmitter1 = Engine.Prefab(Make("Emitter"));
            shooting.shootEmitter2 = Engine.Prefab(Make("SMG Emitter"));
            shooting.shootEmitter3 = Engine.Prefab(Make("LMG Emitter"));
            shooting.shootSFX = new[] { new AudioClip { name = "Shot" }, new AudioClip { name = "SMG Shot" }, new AudioClip { name = "LMG Shot" } };

            var health = ship.AddComponent<PlayerHealth>();
            health.expSound = boom;
            health.maxHealth = 100;
            health.defaultFace = faces[0];
            health.damagedFace = faces[1];
            health.lowFace = faces[2];
            health.charFace = portraits[i];
            health.explosion = explosion;

            // Player 1 starts ill.
            var disease = diseases[i] = ship.AddComponent<PlayerDisease>();
            // Only player 1 starts with the disease, so only its big indicator starts visible.
            disease.hasDisease = i == 0;
            disease.maxTimer = 5;
            disease.diseaseSmall = Make("Disease Small", ship.transform, new Vector3(0, 0.6f));
            disease.diseaseBig = Make("Disease Big", ship.transform, new Vector3(0, 0.8f));
            disease.readyToTransmit = Make("Ready To Transmit", ship.transform, new Vector3(0, 1));
            disease.diseaseSmall.SetActive(false);
            disease.diseaseBig.SetActive(i == 0);
            disease.readyToTransmit.SetActive(false);

            ship.AddComponent<SpriteRenderer>().sprite = shipSprite;
            ship.AddComponent<PixelSnap>();

            if (i == 0)
            {
                inputManager.player1 = ship;
                inputManager.player1WeaponObject = weaponObject;
                inputManager.player1WeaponDisplay = weaponDisplays[i];
                inputManager.player1Portrait = portrait;
                inputManager.player1HealthBar = healthBar;
            }
            else
            {
                inputManager.player2 = ship;
                inputManager.player2WeaponObject = weaponObject;
                inputManager.player2WeaponDisplay = weaponDisplays[i];
                inputManager.player2Portrait = portrait;
                inputManager.player2HealthBar = healthBar;
            }
        }
        // The two disease scripts point at each other, which can only be wired after the loop has
        // made both ships.
        diseases[0].otherPlayer = diseases[1];
        diseases[1].otherPlayer = diseases[0];

        // Enemies spawn from x 10. The negative speeds and bullet speeds given to enemies below
        // come from the spawned prefabs, not from the spawner.
        spawner = Make("Mob Spawner", null, new Vector3(10, -1.5f)).AddComponent<MobSpawner>();
        spawner.maxCooldown = 3;
        spawner.possibleSpawns = new[]
        {
            BasicEnemy(explosion, boom), Turret(explosion, boom), LaserBoss(explosion, boom), Landmine(),
        };
        // These boxes have no Rigidbody, so Physics never moves them. It still tests them for
        // overlap, so ships and bullets get trigger messages against their tags.
        Trigger("Laser Threshold", "LaserThreshold", new Vector3(5, 0), new Vector3(0.5f, 20, 1));
        Trigger("Left Wall", "Walls", new Vector3(-10, 0), new Vector3(1, 20, 1));
        // The top and bottom walls sit at y ±6.5 and are 30 wide, spanning x -15 to 15.
        Trigger("Top Wall", "Walls", new Vector3(0, 6.5f), new Vector3(30, 1, 1));
        Trigger("Bottom Wall", "Walls", new Vector3(0, -6.5f), new Vector3(30, 1, 1));

        // The scrolling layers sit at z 10, 9 and 8, behind the play plane at z 0.
        background = Make("Background", null, new Vector3(0, 0, 10));
        // Only sharedMaterial is set here. Status reads .material, which makes this renderer's own
        // copy, named with " (Instance)", on first use.
        background.AddComponent<Renderer>().sharedMaterial = new Material("Stars");
        background.AddComponent<Scroller>().scrollSpeed = 0.5f;
        cloudsX = Make("Clouds", null, new Vector3(0, 0, 9));
        cloudsX.AddComponent<Renderer>().sharedMaterial = new Material("Clouds");
        cloudsX.AddComponent<offsetMaterial_X>().scrollSpeed = 0.1f;
        cloudsY = Make("Dust", null, new Vector3(0, 0, 8));
        cloudsY.AddComponent<Renderer>().sharedMaterial = new Material("Dust");
        cloudsY.AddComponent<offsetMaterial_Y>().scrollSpeed = 0.2f;

        // Skybox 0 is active at start. The host's "skybox I" accepts only an index below the
        // length of this array, so 0 or 1.
        var skyboxes = new[] { new Material("Nebula Skybox"), new Material("Sunset Skybox") };
        RenderSettings.skybox = skyboxes[0];
        Make("Skybox").AddComponent<SkyboxRotation>().speed = 1;
        var dropdown = Make("Skybox Dropdown", canvas.transform);
        skyboxDropdown = dropdown.AddComponent<Dropdown>();
        skyboxChanger = dropdown.AddComponent<SkyboxChanger>();
        skyboxChanger.Skyboxes = skyboxes;
        skyboxRotator = Make("Skybox Toggle", canvas.transform).AddComponent<SkyboxRotator>();
        skyboxRotator.RotationPerSecond = 5;

        if (inputTest)
            Make("Input Test").AddComponent<InputTest>();
    }

    static string[] InputNames(string player) =>
        new[] { player + "Horizontal", player + "Vertical", player + "Fire", player + "Reload", player + "Switch" };

    /// <summary>
    /// SetParent keeps local values (false), then localPosition is set. With a null parent the
    /// object is at the root and localPosition is its world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Every moving thing in the scene gets a Rigidbody and one box collider through Body; trigger
    /// decides whether overlaps send trigger or collision messages.
    /// </summary>
    static GameObject Body(GameObject go, Vector3 size, bool trigger)
    {
        go.AddComponent<Rigidbody>();
        var collider = go.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return go;
    }

    static void Trigger(string name, string tag, Vector3 position, Vector3 size)
    {
        var go = Make(name, null, position);
        go.tag = tag;
        var collider = go.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = true;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    static void Serialized(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// Prefab is applied before Body, so the bullet's collider is left out of Physics until
    /// Instantiate copies it into the scene. Each copy lasts deathTimer 2 seconds.
    /// </summary>
    static GameObject PlayerBullet(string name, float speed, int damage, bool ramp, GameObject explosion)
    {
        var go = Body(Engine.Prefab(Make(name)), new Vector3(0.3f, 0.1f, 1), true);
        var bullet = go.AddComponent<Bullet>();
        bullet.bulletSpeed = speed;
        bullet.deathTimer = 2;
        bullet.damage = damage;
        bullet.explosion = explosion;
        bullet.rampSpeed = ramp;
        return go;
    }

    /// <summary>
    /// Enemy shots are 0.2 square trigger boxes; speed is passed negative by both callers (-6 and
    /// -5).
    /// </summary>
    static GameObject EnemyShot(string name, float speed, int damage)
    {
        var go = Body(Engine.Prefab(Make(name)), new Vector3(0.2f, 0.2f, 1), true);
        var bullet = go.AddComponent<EnemyBullet>();
        bullet.speed = speed;
        bullet.damage = damage;
        return go;
    }

    /// <summary>
    /// The "Enemy" tag is what Status counts, printing names with "(Clone)" stripped.
    /// </summary>
    static GameObject Enemy(string name, Vector3 size)
    {
        var go = Engine.Prefab(Make(name));
        go.tag = "Enemy";
        return Body(go, size, false);
    }

    static GameObject BasicEnemy(GameObject explosion, AudioClip boom)
    {
        var go = Enemy("Basic Enemy", new Vector3(1, 1, 1));
        var enemy = go.AddComponent<BasicEnemy>();
        enemy.bulletPivot = Make("Bullet Pivot", go.transform, new Vector3(-0.6f, 0)).transform;
        enemy.health = 20;
        enemy.damage = 20;
        enemy.speed = -2;
        enemy.maxUpwards = 2;
        enemy.maxCooldown = 1.5f;
        enemy.bullet = EnemyShot("Enemy Bullet", -6, 10);
        enemy.explosion = explosion;
        enemy.clip = boom;
        return go;
    }

    static GameObject Turret(GameObject explosion, AudioClip boom)
    {
        var go = Enemy("Turret", new Vector3(1, 1, 1));
        var turret = go.AddComponent<MobTurret>();
        // Serialized looks the private field up by exact name. A wrong name makes GetField return
        // null and SetValue throw; a value of the wrong type, such as 2 instead of 2f, throws on
        // SetValue.
        Serialized(turret, "bulletPrefab", EnemyShot("Turret Bullet", -5, 5));
        Serialized(turret, "bulletsPerShot", 3);
        Serialized(turret, "attackCooldown", 2f);
        turret.health = 30;
        // The pivot sits ahead along forward, which LookAt points at the player.
        turret.pivot = Make("Pivot", go.transform, new Vector3(0, 0, 0.6f)).transform;
        turret.speed = -1.5f;
        turret.clip = boom;
        turret.explosion = explosion;
        return go;
    }

    static GameObject LaserBoss(GameObject explosion, AudioClip boom)
    {
        var go = Enemy("Laser Boss", new Vector3(1.5f, 1.5f, 1));
        var boss = go.AddComponent<MobLaser>();
        boss.speed = -1.5f;
        boss.maxUpwards = 1;
        boss.laserBuildup = Make("Laser Buildup", go.transform, new Vector3(-1, 0));
        // The laser is centred 10.75 units left of the boss.
        boss.laser = Make("Laser", go.transform, new Vector3(-10.75f, 0));
        // The beam's column reaches 20 units to the boss's left.
        boss.col = Make("Laser Column", go.transform, new Vector3(-10.75f, 0));
        var column = boss.col.AddComponent<Collider>();
        // Centred at -10.75 with width 20, the column spans from x -20.75 to -0.75 relative to the
        // boss.
        column.size = new Vector3(20, 0.8f, 1);
        column.isTrigger = true;
        boss.col.AddComponent<LaserCollider>();
        // All three parts start inactive, and Live skips inactive objects, so the column collider
        // touches nothing until the boss activates it.
        foreach (var part in new[] { boss.laserBuildup, boss.laser, boss.col })
            part.SetActive(false);
        boss.health = 80;
        boss.cooldown = 8;
        boss.explosion = explosion;
        boss.clip = boom;
        return go;
    }

    /// <summary>
    /// The landmine has no Rigidbody, so Physics never moves it. Its 2 by 2 trigger volume is
    /// tagged Enemy like the other spawns, so Status lists it among the enemies.
    /// </summary>
    static GameObject Landmine()
    {
        var go = Engine.Prefab(Make("Landmine"));
        go.tag = "Enemy";
        var volume = go.AddComponent<Collider>();
        volume.size = new Vector3(2, 2, 1);
        volume.isTrigger = true;
        go.AddComponent<MobVolumeTargets>();
        go.AddComponent<MobLandmine>();
        return go;
    }
}
