/*
 * Plays the game scene frame by frame and checks what ships, enemies, guns, health bars and
 * effects end up doing. Each test starts with Begin, which clears the sound log, loads a fresh
 * scene through GameScene.Start and keeps it in the scene field for the helpers. Run and RunUntil
 * hold input and step Engine.RunFrame, so the world only advances inside those calls, while direct
 * calls such as ModifyHealth act at once. Spawn, Count, Health and Near read from or add to that
 * scene, and sounds grows through an AudioSource hook set once for the class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the game does, played through the example's game scene on the engine stand-in. The tests of
/// one class run one at a time, as the engine's world is shared.
/// </summary>
public class GameTests
{
    static readonly List<string> sounds = new List<string>();
    /// <summary>
    /// A static constructor subscribes once per process; xUnit makes a new GameTests for each test,
    /// so an instance constructor would add one more handler, and duplicate names, per test.
    /// </summary>
    static GameTests() => AudioSource.played += (clip, at) => sounds.Add(clip.name);

    GameScene scene;

    /// <summary>Loads the game scene; the spawner is off unless asked for, so only placed enemies play.</summary>
    GameScene Begin(int players, bool spawner = false, bool inputTest = false)
    {
        // Clearing here keeps clips of an earlier test out of exact checks such as
        // Assert.Equal(new[] { "Shot" }, sounds).
        sounds.Clear();
        GameScene.Start(players, inputTest);
        scene = GameScene.Current;
        scene.spawner.enabled = spawner;
        return scene;
    }

    /// <summary>Holds the given buttons and axes (NAME or NAME=VALUE) for that many frames.</summary>
    static void Run(int frames, params string[] held)
    {
        // Releasing first means each Run holds exactly the names it is given; nothing from the
        // previous Run stays down.
        Input.ReleaseAll();
        foreach (var name in held)
        {
            var parts = name.Split('=');
            // A bare name is held at 1; "P2Vertical=-1" splits into "P2Vertical" and "-1" and
            // holds the axis at -1. Invariant parsing reads "0.5" the same under any culture.
            Input.Hold(parts[0], parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f);
        }
        for (int i = 0; i < frames; i++)
            Engine.RunFrame();
    }

    /// <summary>Runs frames until the condition holds; false if it never does within the frames given.</summary>
    static bool RunUntil(Func<bool> condition, int frames)
    {
        Input.ReleaseAll();
        // The condition is checked before every frame, so one already true runs no frame; the last
        // check tells whether it came true on the final frame allowed.
        for (int i = 0; i < frames && !condition(); i++)
            Engine.RunFrame();
        return condition();
    }

    /// <summary>
    /// Copies one of the spawner's prefabs at (x, y, 0); the tests use index 0 for the basic enemy,
    /// 1 for the turret, 2 for the laser boss and 3 for the mine.
    /// </summary>
    GameObject Spawn(int possibleSpawn, float x, float y) =>
        UnityEngine.Object.Instantiate(scene.spawner.possibleSpawns[possibleSpawn], new Vector3(x, y), Quaternion.identity);

    /// <summary>
    /// Matches whole names, so copies must be asked for with the "(Clone)" suffix that Instantiate
    /// appends.
    /// </summary>
    static int Count(string name) => Engine.SceneObjects().Count(go => go.name == name);

    /// <summary>
    /// A bar's fill, 1 when full; each 10 points of damage take 0.1, so three 10-point hits leave
    /// 0.7.
    /// </summary>
    float Health(int ship) => scene.healthBars[ship].fillAmount;

    /// <summary>
    /// Both ends are included: Near(0.9f, x) accepts 0.89 to 0.91.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.01f) => Assert.InRange(actual, expected - within, expected + within);

    [Fact]
    public void OnePlayerMatchRemovesTheSecondShipItsUiAndTheIllness()
    {
        Begin(1);
        // One frame lets the second player's objects be removed; the == null checks rely on
        // destroyed objects comparing equal to null.
        Run(1);
        Assert.True(scene.ships[1] == null && scene.healthBars[1] == null);
        Assert.True(scene.weaponDisplays[1] == null && scene.portraits[1] == null);
        Assert.Equal(new[] { scene.ships[0] }, scene.inputManager.players);
        Assert.False(scene.ships[0].GetComponent<PlayerDisease>().enabled);
    }

    [Fact]
    public void TwoPlayerMatchLetsTurretsAimAtEitherShip()
    {
        Begin(2);
        Run(1);
        Assert.Equal(scene.ships, scene.inputManager.players);
        // Twenty turrets at (10, 0) make it all but certain that both targets turn up if each
        // picks at random.
        var turrets = Enumerable.Range(0, 20).Select(i => Spawn(1, 10, 0)).ToList();
        Run(2);
        // A turret level with neither ship pitches up toward player 1 and down toward player 2.
        var aims = turrets.Select(t => t.transform.eulerAngles.x > 180).Distinct();
        Assert.Equal(2, aims.Count());
    }

    [Fact]
    public void ShipFliesOnItsOwnInputAndTiltsItsThrustersWithinTheClamp()
    {
        Begin(2);
        Run(50, "P2Horizontal=1", "P2Vertical=1");
        var ship = scene.ships[1].transform;
        // Player 1, with no input, stays at x = -6 while player 2 holds right and up.
        Near(-1.1f, ship.position.x, 0.05f);
        Near(3.4f, ship.position.y, 0.05f);
        Near(-6, scene.ships[0].transform.position.x);
        var movement = ship.GetComponent<PlayerMovement>();
        // 315 is a 45-degree tilt the negative way, wrapped into 0..360.
        Near(315, movement.thrusters.transform.localEulerAngles.x);
        Near(0.4f, movement.thrusterEffect.transform.GetChild(1).localScale.x);

        Run(30);
        var tilt = movement.thrusters.transform.localEulerAngles.x;
        // The check spans the wrap: a tilt back to zero can read just above 0 or just below 360.
        Assert.True(tilt < 1 || tilt > 359, $"thrusters still tilted at {tilt}");
        Near(0.3f, movement.thrusterEffect.transform.GetChild(0).localScale.x);
        Near(-1f, ship.position.x, 0.05f);
    }

    [Fact]
    public void ShipShootsAnEnemyDeadAndSwitchesGuns()
    {
        Begin(2);
        var enemy = Spawn(0, -2.5f, -1.5f);
        Run(1, "P2Fire");
        var arms = scene.ships[1].GetComponent<PlayerShooting>().arms.transform;
        // The arms kick back 0.05 on the frame of the shot and are at rest again six frames later.
        Near(-0.05f, arms.localPosition.z);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Run(6);
        Near(0, arms.localPosition.z);
        Run(40, "P2Fire");
        Assert.True(enemy == null);
        Assert.Contains("Explosion", sounds);

        Run(1, "P2Switch");
        Run(15);
        // The display's y marks the selected gun: 100 after one switch, 50 for the first gun.
        Near(100, scene.weaponDisplays[1].anchoredPosition.y);
        Run(1, "P2Switch");
        Run(1, "P2Fire");
        var bullet = Engine.SceneObjects().Single(go => go.name == "LMG Bullet(Clone)").GetComponent<Rigidbody>();
        Run(10);
        // The third gun's bullet speeds up by 0.01, 0.02, ... each frame.
        Near(4.55f, bullet.velocity.x);
    }

    [Fact]
    public void GunsKeepTheirCooldownsAndCycleBackToTheFirst()
    {
        Begin(2);
        Run(50, "P2Fire");
        // Four shots in 50 frames of held fire show the first gun's cooldown; the second gun fires
        // eight to ten in the same time.
        Assert.Equal(4, sounds.Count(s => s == "Shot"));
        Run(1, "P2Switch");
        Run(50, "P2Fire");
        Assert.InRange(sounds.Count(s => s == "SMG Shot"), 8, 10);
        // Two more switches make three, wrapping back to the first gun.
        foreach (var press in new[] { 1, 2 })
        {
            Run(1, "P2Switch");
            Run(15);
        }
        Near(50, scene.weaponDisplays[1].anchoredPosition.y);
        sounds.Clear();
        // The first gun fires on the first frame back, so its cooldown ran out while the other
        // guns were in use.
        Run(1, "P2Fire");
        Assert.Equal(new[] { "Shot" }, sounds);
    }

    [Fact]
    public void HitsFillTheBarsChangeTheFaceShakeTheCameraAndKill()
    {
        Begin(2);
        Run(1);
        var enemyBullet = scene.spawner.possibleSpawns[0].GetComponent<BasicEnemy>().bullet;
        UnityEngine.Object.Instantiate(enemyBullet, scene.ships[1].transform.position, Quaternion.identity);
        Run(2);
        // The third Image found, the bar's own components coming first; it stays full while the
        // health fill drops and catches up later.
        var red = scene.inputManager.player2HealthBar.GetComponentsInChildren<Image>()[2];
        var health = scene.ships[1].GetComponent<PlayerHealth>();
        Near(0.9f, Health(1));
        Near(1, red.fillAmount);
        Assert.Same(health.damagedFace, scene.portraits[1].sprite);
        Assert.NotEqual(new Vector3(0, 0, -10), scene.camera.transform.position);

        // Two more 10-point hits bring the loss to 30, so once the red bar has caught up it reads
        // 0.7.
        health.ModifyHealth(-10);
        Run(2);
        health.ModifyHealth(-10);
        Run(30);
        Near(0.7f, red.fillAmount);
        Assert.Same(health.defaultFace, scene.portraits[1].sprite);
        Assert.Equal(new Vector3(0, 0, -10), scene.camera.transform.position);

        health.ModifyHealth(-100);
        // Checked with no frame run: lethal damage disables movement and shooting at once, while
        // the ship is removed only after frames pass.
        Assert.False(scene.ships[1].GetComponent<PlayerMovement>().enabled || scene.ships[1].GetComponent<PlayerShooting>().enabled);
        Run(30);
        Assert.True(scene.ships[1] == null && scene.portraits[1] == null);
        Assert.Equal(new[] { "Explosion" }, sounds);
    }

    [Fact]
    public void HealIsCappedAtFullAndDeathHappensOnce()
    {
        Begin(2);
        Run(1);
        var health = scene.ships[0].GetComponent<PlayerHealth>();
        health.ModifyHealth(10);
        health.ModifyHealth(-10);
        Near(0.9f, Health(0));
        // The second lethal call on a dead ship plays nothing more; Assert.Single covers every
        // clip since Begin.
        health.ModifyHealth(-200);
        health.ModifyHealth(-200);
        Assert.Equal(2, Count("Explosion(Clone)"));
        Assert.Single(sounds);
    }

    [Fact]
    public void IllnessStopsShootingWhenItsCountdownEndsAndPassesOnWithTenHealth()
    {
        Begin(2);
        Run(1, "P1Fire");
        Assert.Equal(new[] { "Shot" }, sounds);
        var disease = scene.ships[0].GetComponent<PlayerDisease>();
        Assert.True(disease.diseaseSmall.activeSelf);
        // Ship 2 drops to 80 health so the gain when the illness passes shows: 0.8 + 0.1 = 0.9
        // below.
        scene.ships[1].GetComponent<PlayerHealth>().ModifyHealth(-20);
        Run(250);
        Assert.True(disease.readyToTransmit.activeSelf);
        sounds.Clear();
        Run(30, "P1Fire");
        Assert.Empty(sounds);

        Run(1, "P1Reload");
        Assert.False(disease.hasDisease);
        Assert.True(disease.otherPlayer.hasDisease);
        Near(0.9f, Health(1));
        Run(1, "P1Fire");
        Assert.Equal(new[] { "Shot" }, sounds);
    }

    [Fact]
    public void IllnessStaysWithTheLastShip()
    {
        Begin(2);
        Run(1);
        // With ship 2 dead there is nobody to pass to, so reload leaves the illness and the
        // shooting ban on ship 1.
        scene.ships[1].GetComponent<PlayerHealth>().ModifyHealth(-100);
        Run(260);
        Run(1, "P1Reload");
        var disease = scene.ships[0].GetComponent<PlayerDisease>();
        Assert.True(disease.hasDisease);
        Assert.False(disease.canShoot);
    }

    [Fact]
    public void EndScreenShowsWhenBothShipsAreGoneAndPauseReloadsTheScene()
    {
        Begin(1);
        // Read before the reload so that Assert.Same below can show the same instance survives it.
        var playerAmount = PlayerAmount.PLAYERAMT;
        Run(1);
        scene.ships[0].GetComponent<PlayerHealth>().ModifyHealth(-100);
        Run(30);
        Assert.True(scene.endScreen.activeSelf);

        Run(1, "Pause");
        var reloaded = GameScene.Current;
        Assert.NotSame(scene, reloaded);
        Assert.True(scene.endScreen == null);
        Run(1);
        // The player count of the PlayerAmount made before the first load still holds.
        Assert.Same(playerAmount, PlayerAmount.PLAYERAMT);
        // The reloaded scene again has one ship, so the one-player count carried over.
        Assert.True(reloaded.ships[0] && reloaded.ships[1] == null);
        Assert.False(reloaded.endScreen.activeSelf);
    }

    [Fact]
    public void SpawnerSendsARandomEnemyOnItsCooldown()
    {
        Begin(2, spawner: true);
        Run(1);
        var first = Engine.SceneObjects().Single(go => go.tag == "Enemy").transform.position;
        Near(10, first.x);
        // Adding 1.5 turns the spawn heights -2.5 to 2.5 into the exact whole numbers that
        // Contains compares.
        Assert.Contains(first.y + 1.5f, new[] { -1f, 0, 1, 2, 3, 4 });
        // Still one enemy after 149 frames and two after 154, so the cooldown ends between them.
        Run(148);
        Assert.Single(Engine.SceneObjects(), go => go.tag == "Enemy");
        Run(5);
        Assert.Equal(2, Engine.SceneObjects().Count(go => go.tag == "Enemy"));
    }

    [Fact]
    public void BasicEnemyDriftsFiresAndRamsAndItsBulletsLeaveAtWalls()
    {
        Begin(2);
        var enemy = Spawn(0, 5, 3);
        Run(2);
        var shot = Engine.SceneObjects().Single(go => go.name == "Enemy Bullet(Clone)").transform;
        Run(50);
        // It drifts about two units left in 52 frames while its bullet has crossed x = 0.
        Assert.InRange(enemy.transform.position.x, 2.8f, 3.1f);
        Assert.True(shot.position.x < 0);

        // A second enemy placed on ship 2 leaves its bar at 0.8 and is itself removed, so only the
        // first enemy remains.
        Spawn(0, -6, -1.5f);
        Run(2);
        Near(0.8f, Health(1));
        Assert.Single(Engine.SceneObjects(), go => go.name == "Basic Enemy(Clone)");

        // A bullet that reaches a wall keeps flying for half a second before it goes.
        shot.position = new Vector3(-8.5f, 3);
        Run(20);
        Assert.True(shot);
        Run(20);
        Assert.False(shot);
    }

    [Fact]
    public void TurretKeepsRightOfItsPlayerAndFiresVolleysAtIt()
    {
        Begin(1);
        Run(1);
        var turret = Spawn(1, 0, 0);
        // Up to 120 frames for the first volley; by then the turret sits near x = -3, three units
        // right of ship 1 at -6.
        Assert.True(RunUntil(() => Count("Turret Bullet(Clone)") > 0, 120));
        Near(-3, turret.transform.position.x, 0.2f);
        var bullet = Engine.SceneObjects().First(go => go.name == "Turret Bullet(Clone)");
        Run(2);
        var velocity = bullet.GetComponent<Rigidbody>().velocity;
        var toPlayer = scene.ships[0].transform.position - bullet.transform.position;
        // Equal slopes mean the bullet flies along the line to ship 1, and the negative x that it
        // flies leftward.
        Near(toPlayer.y / toPlayer.x, velocity.y / velocity.x);
        Assert.True(velocity.x < 0);
        // The volley's three shots all hit, and the next volley is two seconds away.
        Run(60);
        // Three hits of 5 health each: 1 - 0.15 = 0.85.
        Near(0.85f, Health(0));
    }

    [Fact]
    public void LaserBossStopsChargesFiresWithoutShakeAndRepeats()
    {
        Begin(2);
        Run(1);
        var boss = Spawn(2, 7, -1.5f).GetComponent<MobLaser>();
        Assert.True(RunUntil(() => boss.laserBuildup.activeSelf, 300));
        // The boss started at x = 7 and must stop between 3 and 5 before charging, its damage
        // collider still off.
        Assert.InRange(boss.transform.position.x, 3, 5);
        Assert.False(boss.col.activeSelf);
        Assert.True(RunUntil(() => boss.col.activeSelf, 60));
        Run(10);
        // The 0.021 tolerance accepts 0.879 to 0.921 after ten frames of beam; the camera left at
        // (0, 0, -10) shows the laser causes no shake.
        Near(0.9f, Health(1), 0.021f);
        Assert.Equal(new Vector3(0, 0, -10), scene.camera.transform.position);
        Assert.True(RunUntil(() => !boss.col.activeSelf, 160));
        Assert.True(RunUntil(() => boss.col.activeSelf, 500));

        // SendMessage reaches TakeDamage whether it is public or private; 80 damage removes the
        // boss by the next frame.
        boss.SendMessage("TakeDamage", 80);
        Run(1);
        Assert.True(boss == null);
    }

    [Fact]
    public void LandmineHurtsTheShipsStillInItsVolumeAfterItsDelay()
    {
        Begin(2);
        Run(1);
        Spawn(3, -6, 0.5f);
        Run(1);
        // Player 1 set it off and flies out before it goes off; player 2 flies in.
        Run(10, "P1Vertical=1", "P2Vertical=1");
        Run(20);
        // Ship 1 escaped with full health; ship 2, inside the volume when it went off, lost 10.
        Near(1f, Health(0));
        Near(0.9f, Health(1));
    }

    [Fact]
    public void VolumeTargetsDropShipsThatLeaveOrAreDestroyed()
    {
        Begin(2);
        Run(1);
        // The list is read once; the later checks see that same list change as ships enter and
        // leave.
        var targets = Spawn(3, -6, 0.5f).GetComponent<MobVolumeTargets>().TargetList;
        Run(1);
        Assert.Equal(new[] { scene.ships[0] }, targets);
        Run(10, "P2Vertical=1");
        Assert.Equal(scene.ships, targets);
        Run(10, "P2Vertical=-1");
        Assert.Equal(new[] { scene.ships[0] }, targets);
        scene.ships[0].GetComponent<PlayerHealth>().ModifyHealth(-100);
        Run(30);
        // A destroyed ship is dropped too, so with ship 2 already outside the list ends empty.
        Assert.Empty(targets);
    }

    [Fact]
    public void BackgroundScrollsAndWraps()
    {
        Begin(2);
        Run(151);
        Near(0.5f, scene.background.transform.position.y);
        Near(0.3f, scene.cloudsX.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x);
        Near(0.6f, scene.cloudsY.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y);
    }

    [Fact]
    public void SkyboxTurnsChangesAndTogglesItsFasterTurning()
    {
        Begin(2);
        Run(51);
        Near(1, RenderSettings.skybox.GetFloat("_Rotation"));
        // Picks the second skybox through the dropdown's value; the new material's rotation starts
        // at 0.
        scene.skyboxDropdown.value = 1;
        scene.skyboxChanger.ChangeSkybox();
        Assert.Same(scene.skyboxChanger.Skyboxes[1], RenderSettings.skybox);
        Assert.Equal(0, RenderSettings.skybox.GetFloat("_Rotation"));
        scene.skyboxRotator.ToggleSkyboxRotation();
        Run(1);
        Near(5.1f, RenderSettings.skybox.GetFloat("_Rotation"));
        scene.skyboxRotator.ToggleSkyboxRotation();
        Run(1);
        Near(1.04f, RenderSettings.skybox.GetFloat("_Rotation"));
    }

    class RenderProbe : MonoBehaviour
    {
        public Transform ship;
        public Vector3 seen;
        /// <summary>
        /// Records ship 1's position while the frame renders, the only time the snapped position
        /// exists.
        /// </summary>
        void OnWillRenderObject() => seen = ship.position;
    }

    [Fact]
    public void ShipsSnapToTheRetroPixelGridOnlyWhileRendering()
    {
        Begin(2);
        var ship = scene.ships[0].transform;
        ship.position = new Vector3(-6.01f, 1.52f);
        var probe = new GameObject("Probe", typeof(Renderer)).AddComponent<RenderProbe>();
        probe.ship = ship;
        Run(1);
        // 16 asset pixels a unit, and the sprite pivot's half pixel kept.
        Near(-6.03125f, probe.seen.x, 0.0001f);
        Near(1.5f, probe.seen.y, 0.0001f);
        Assert.Equal(new Vector3(-6.01f, 1.52f), ship.position);

        // Destroy takes effect at the end of the frame, so two frames are run to render one
        // without the snapping.
        UnityEngine.Object.Destroy(scene.camera.GetComponent<PixelPerfectCamera>());
        Run(2);
        Assert.Equal(new Vector3(-6.01f, 1.52f), probe.seen);
    }

    [Fact]
    public void InputTestLogsPlayerOnesAxisAndEachButton()
    {
        Begin(2, inputTest: true);
        // Console is swapped to capture the log and put back in finally, so a failing Run cannot
        // leave later tests writing into this StringWriter.
        var output = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(1, "P1Horizontal=0.5", "P1Fire", "P2Reload", "P1Switch");
        }
        finally
        {
            Console.SetOut(output);
        }
        // RemoveEmptyEntries drops the empty piece after the last newline, leaving one line per
        // logged input in order.
        Assert.Equal(new[] { "P1 Hor: 0.5", "Player 1 Fired", "Player 2 Reloaded", "Player 1 Switched" },
            log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
