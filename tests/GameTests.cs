/*
 * Runs xUnit checks on the game scripts through the same scene and frame harness the console
 * program uses. Each test advances the game with PlayerLoop.Step, usually in 0.02 s frames, and
 * asserts on static script fields and on scene objects reached through Scenes. The constructor
 * resets the seed, the mouse and the leftover Settings and Score objects before every test.
 * StartGame, Hold, Pass, Place, BeyondTheSword and Strike combine into the setups. Timings are
 * given in frames, so 50 frames stand for one second.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts share static state: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private const float Frame = 0.02f;

    /// <summary>
    /// xUnit builds a fresh instance for each test, so this reset runs before every test.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
        // A fixed seed makes any Random-driven spawning and drops repeat from run to run.
        Random.InitState(7);
        Input.mousePosition = new Vector3(400, 600, 0); // straight above the player
        foreach (string kept in new[] { "Settings", "Score" })
        {
            // Find is called again until it returns null, so every object with that name is
            // removed, not only the first.
            for (GameObject obj; (obj = GameObject.Find(kept)) != null;)
            {
                Object.Destroy(obj);
            }
        }
    }

    [Fact]
    public void MenuButtonsFlipTheirOptionAndItsDisabledImage()
    {
        SceneManager.LoadScene("StartMenu");
        PlayerLoop.Step(Frame);
        // After the Settings object is destroyed, a fresh StartMenu starts with both options on
        // and both disabled images hidden.
        Assert.True(SettingsScript.easyMode && SettingsScript.teleportLocator);
        Assert.False(Scenes.easyModeDisabled.enabled || Scenes.teleportLocatorDisabled.enabled);
        Scenes.ui.EasyModeButton();
        Assert.False(SettingsScript.easyMode);
        Assert.True(Scenes.easyModeDisabled.enabled);
        Scenes.ui.TeleportLocatorButton();
        Assert.False(SettingsScript.teleportLocator);
        Assert.True(Scenes.teleportLocatorDisabled.enabled);
        Scenes.ui.EasyModeButton();
        Assert.True(SettingsScript.easyMode);
        Assert.False(Scenes.easyModeDisabled.enabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StartButtonOpensMainGameWithTheModesSword(bool easy)
    {
        SceneManager.LoadScene("StartMenu");
        // One step of a whole second before starting.
        PlayerLoop.Step(1);
        if (!easy)
        {
            Scenes.ui.EasyModeButton();
        }
        Scenes.ui.StartButton();
        Assert.Equal("MainGame", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SettingsScript.gameTimer);
        PlayerLoop.Step(Frame);
        Assert.Equal(5, PlayerScript.health);
        Assert.Equal(0, ScoreScript.gameScore);
        Assert.Equal(easy, Scenes.easySword.activeSelf);
        Assert.Equal(!easy, Scenes.sword.activeSelf);
        Assert.Equal(easy, Scenes.star.enabled);
    }

    [Fact]
    public void PlayerMovesAtMoveSpeedFacesTheMouseAndTheCameraFollows()
    {
        StartGame();
        Transform player = Scenes.player.transform;
        Assert.Equal(0, player.rotation.eulerAngles.z, 1);
        Input.mousePosition = new Vector3(800, 300, 0);
        PlayerLoop.Step(Frame);
        // Moving the mouse from straight above to (800,300) must turn the player to z = 270.
        Assert.Equal(270, player.rotation.eulerAngles.z, 1);
        Hold(50, "Horizontal");
        // 50 frames of 0.02 s make one second, so from x = 0 the player's x equals the private
        // moveSpeed.
        Assert.Equal(Field<float>(Scenes.player.GetComponent<PlayerScript>(), "moveSpeed"), player.position.x, 3);
        Transform camera = Camera.main.transform;
        // The camera has moved past x = 1 but is still at least 0.1 behind the player, so it
        // trails rather than snapping.
        Assert.InRange(camera.position.x, 1, player.position.x - 0.1f);
        Hold(100);
        Assert.Equal(player.position.x, camera.position.x, 2);
    }

    [Fact]
    public void TeleportJumpsShortOrLongAfterItsCooldownAndTheLocatorMarksTheLongJump()
    {
        StartGame();
        Transform player = Scenes.player.transform;
        SpriteRenderer locator = Scenes.locator.GetComponent<SpriteRenderer>();
        // One frame of up plus Space moves 1 unit for the teleport and 0.1 for the frame's walk.
        // The same input on the next frame adds only the 0.1 walk, which shows the cooldown.
        Hold(1, "Vertical", "Space");
        Assert.Equal(1.1f, player.position.y, 3); // one unit, and a frame's walk
        Hold(1, "Vertical", "Space");
        Assert.Equal(1.2f, player.position.y, 3);
        Assert.Equal(1, Scenes.teleportIndicator.color.a);
        Assert.True(locator.enabled);
        // During the cooldown the indicator is fully opaque, and the locator sits 3 units ahead,
        // where a long jump would land.
        Assert.Equal(player.position.y + 3, Scenes.locator.transform.position.y, 3);
        // After one second the locator hides and the indicator clears, so the cooldown has ended.
        Hold(50);
        Assert.False(locator.enabled);
        Assert.Equal(0, Scenes.teleportIndicator.color.a);
        // Shift makes a 3-unit jump: 3 plus the 0.1 walk gives 3.1.
        Hold(1, "Horizontal", "Shift", "Space");
        Assert.Equal(3.1f, player.position.x, 3);
        Hold(75);
        // Even after 1.5 s more the short jump adds only the walk (3.1 + 0.1), so a long jump's
        // cooldown lasts longer than a short jump's.
        Hold(1, "Horizontal", "Space");
        Assert.Equal(3.2f, player.position.x, 3);

        // With the locator option off, the locator object is inactive from the start.
        StartGame(locator: false);
        Assert.False(Scenes.locator.activeSelf);
    }

    [Fact]
    public void SwordThrustsComesBackAndScoresOnWeakspots()
    {
        StartGame();
        Transform sword = Scenes.easySword.transform;
        float rest = sword.localPosition.y;
        Hold(1, "Left click");
        Assert.Equal(rest + Field<float>(sword.GetComponent<SwordScript>(), "meleeExtendDistance"), sword.localPosition.y, 3);
        // One frame of click extends the sword by meleeExtendDistance. After 11 more frames it is
        // back at rest, and a click right away does not extend it again.
        Hold(11);
        Assert.Equal(rest, sword.localPosition.y, 3);
        Hold(1, "Left click");
        Assert.Equal(rest, sword.localPosition.y, 3);
        Hold(25);
        // Each enemy is placed by BeyondTheSword and struck. Unity's == reports the destroyed
        // object as null, and two kills give a score of 2.
        foreach (GameObject prefab in new[] { Scenes.basicEnemy, Scenes.rangedEnemy })
        {
            GameObject enemy = BeyondTheSword(prefab);
            Strike();
            Assert.True(enemy == null);
        }
        Assert.Equal(2, ScoreScript.gameScore);
    }

    [Fact]
    public void StruckEnemyDropsAHeartThatHealsUpToFiveOrFadesAway()
    {
        StartGame();
        BeyondTheSword(Scenes.basicEnemy);
        Strike();
        GameObject heart = GameObject.FindGameObjectsWithTag("Health").Single();
        // With health at 4, walking up for 20 frames (2 units at 0.1 per frame) reaches the
        // dropped heart, which heals to 5 and is used up.
        PlayerScript.health = 4;
        Hold(20, "Vertical");
        Assert.Equal(5, PlayerScript.health);
        Assert.True(heart == null);
        // A heart touched at full health is still removed, and health stays capped at 5.
        heart = Place(Scenes.heart, 0, 2, 0);
        Hold(2);
        Assert.Equal(5, PlayerScript.health);
        Assert.True(heart == null);

        // Placed far from the player so it is not picked up. Pass(15) runs 30 half-second steps,
        // and the heart's alpha is then 0.5.
        heart = Place(Scenes.heart, 30, 30, 0);
        Pass(15); // easy mode doubles the lifetime of 10 s
        Assert.Equal(0.5f, heart.GetComponent<SpriteRenderer>().color.a, 3);
        // Pass(5.5) runs 11 half-second steps, so at 20.5 s the heart is gone.
        Pass(5.5f);
        Assert.True(heart == null);
    }

    [Fact]
    public void SpawnerAddsEnemiesBetweenItsDistancesUpToMaxEnemies()
    {
        StartGame(easy: false);
        EnemySpawnScript spawner = GameObject.Find("Spawner").GetComponent<EnemySpawnScript>();
        var seen = new HashSet<GameObject>();
        // 1000 frames are 20 s of spawning. Health is pinned at 5 so the game never ends. The
        // enemy count must stay within maxEnemies (+0.5 absorbs its float type), and each new
        // enemy must first appear 5 to 9 units from the player.
        for (int i = 0; i < 1000; i++)
        {
            PlayerScript.health = 5;
            PlayerLoop.Step(Frame);
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            Assert.True(enemies.Length <= Field<float>(spawner, "maxEnemies") + 0.5f);
            foreach (GameObject enemy in enemies.Where(seen.Add))
            {
                Assert.InRange(Vector3.Distance(enemy.transform.position, Scenes.player.transform.position), 5, 9);
            }
        }
        Assert.True(seen.Count >= 5);
    }

    [Fact]
    public void MeleeEnemyTurnsAndClosesInOnlyWhenInRangeAndSeeingThePlayer()
    {
        StartGame();
        // near starts 5 units away, far 20 away, and blind 5 away with its field of view cut to
        // 90. turned faces away from the player.
        GameObject near = Place(Scenes.basicEnemy, 3, -4, 0);
        GameObject far = Place(Scenes.basicEnemy, 0, -20, 180);
        GameObject blind = Place(Scenes.basicEnemy, 0, 5, 0);
        blind.GetComponent<EnemyMeleeScript>().Set("enemyFov", 90);
        GameObject turned = Place(Scenes.basicEnemy, -6, 0, 180);
        PlayerLoop.Step(Frame);
        // In one frame turned moves only 1 to 3 degrees from its 180 heading, so it turns
        // gradually.
        Assert.InRange(turned.transform.rotation.eulerAngles.z, 181, 183); // turns from its own heading
        Object.Destroy(turned);
        // With the earlier frame this makes 50 frames, one second. Facing is measured as the
        // bearing minus 90, so near must point within 10 degrees of the player and be 1 to 4 units
        // from it.
        Hold(49);
        Vector3 toPlayer = Scenes.player.transform.position - near.transform.position;
        Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg - 90, near.transform.rotation.eulerAngles.z), -10, 10);
        Assert.InRange(Vector3.Distance(near.transform.position, Scenes.player.transform.position), 1, 4);
        // far must not have come closer, and blind must stay exactly as it was placed.
        Assert.True(far.transform.position.y <= -20);
        Assert.Equal(0, blind.transform.rotation.eulerAngles.z);
        Assert.Equal(5, blind.transform.position.y);
    }

    [Fact]
    public void TurretFiresBulletsThatLeaveItFlyAndBreakOnAHitOrAfterTenSeconds()
    {
        StartGame();
        GameObject turned = Place(Scenes.turretEnemy, 6, 0, 180);
        PlayerLoop.Step(Frame);
        // The turret's first-frame turn goes the other way from the melee enemy's, 1 to 3 degrees
        // below 180.
        Assert.InRange(turned.transform.rotation.eulerAngles.z, 177, 179); // turns from its own heading
        Object.Destroy(turned);
        GameObject turret = Place(Scenes.turretEnemy, 0, -4, 0);
        GameObject bullet = null;
        // It waits up to 150 frames (3 s) for a bullet whose parent is this turret.
        for (int i = 0; i < 150 && bullet == null; i++)
        {
            PlayerLoop.Step(Frame);
            bullet = GameObject.FindGameObjectsWithTag("Enemy Bullet").FirstOrDefault(b => b.transform.parent == turret.transform);
        }
        Assert.False(bullet == null);
        // After 30 frames the bullet has left the turret and lies between the turret and the
        // player. After 50 more it has hit, so health is 4, and the turret has not moved.
        Hold(30);
        Assert.True(bullet.transform.parent == null);
        Assert.InRange(bullet.transform.position.y, -3.3f, -1);
        Hold(50);
        Assert.True(bullet == null);
        Assert.Equal(4, PlayerScript.health);
        Assert.Equal(-4, turret.transform.position.y);

        bullet = Place(Scenes.bullet, 30, 30, 0);
        // 19 half steps (9.5 s) leave the far bullet alive. Two more (10.5 s) remove it.
        Pass(9.5f);
        Assert.False(bullet == null);
        Pass(1);
        Assert.True(bullet == null);
    }

    [Fact]
    public void TouchesCostHealthWithAGraceTimeAndZeroHealthEndsTheGame()
    {
        StartGame();
        SettingsScript.gameTimer = 5; // the player flashes after the first 3 s
        Place(Scenes.basicEnemy, 0, 0, 0);
        Hold(1);
        // The first touch costs one health. A second enemy then sits on the player for 40 frames
        // (0.8 s) without cost while the player flashes.
        Assert.Equal(4, PlayerScript.health);
        Place(Scenes.basicEnemy, 0, 0, 0);
        bool flashed = false;
        for (int i = 0; i < 40; i++)
        {
            PlayerLoop.Step(Frame);
            flashed |= Scenes.player.GetComponent<SpriteRenderer>().material.color.a < 1;
        }
        Assert.Equal(4, PlayerScript.health);
        Assert.True(flashed);
        Hold(35);
        // At 1 health, a single bullet touch brings health to 0 and loads EndMenu.
        PlayerScript.health = 1;
        Place(Scenes.bullet, 0, 0, 0);
        Hold(1);
        Assert.Equal(0, PlayerScript.health);
        Assert.Equal("EndMenu", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(7, "blank,blank,7")]
    [InlineData(42, "blank,4,2")]
    [InlineData(123, "1,2,3")]
    public void HudShowsTheScoreRightAlignedAndTheHealth(int score, string digits)
    {
        StartGame();
        // Setting swordScore and stepping one frame is enough for the HUD. Scores are
        // right-aligned in three slots padded with "blank", and the health sprite comes last.
        SwordScript.swordScore = score;
        PlayerScript.health = 3;
        PlayerLoop.Step(Frame);
        Assert.Equal(digits + ",3", Digits());
    }

    [Fact]
    public void EndMenuShowsTheScoreExitsAndRetriesWithBothOptionsOn()
    {
        StartGame(easy: false, locator: false);
        Assert.False(SettingsScript.easyMode || SettingsScript.teleportLocator);
        SwordScript.swordScore = 42;
        PlayerLoop.Step(Frame);
        SceneManager.LoadScene("EndMenu");
        PlayerLoop.Step(Frame);
        Assert.Equal("blank,4,2", Digits());
        // This handler stays subscribed to the static event after the test.
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.ui.ExitButton();
        Assert.True(quit);
        // Retry returns to StartMenu with both options turned back on, although this run turned
        // both off.
        Scenes.ui.RetryButton();
        PlayerLoop.Step(Frame);
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
        Assert.True(SettingsScript.easyMode && SettingsScript.teleportLocator);
    }

    [Fact]
    public void NoHeartDropsAfterTheDifficultyCutoffOutsideEasyMode()
    {
        StartGame(easy: false);
        foreach (float time in new[] { 200f, 100f })
        {
            // The same forced setup is struck at timer 200 and at timer 100. Exactly one heart
            // exists afterwards, so only one of the two kills dropped one.
            SettingsScript.gameTimer = time;
            BeyondTheSword(Scenes.basicEnemy).GetComponent<EnemyMeleeScript>().Set("reciprocalHeartDropChance", 1).Set("difficultyScale", 0);
            Strike();
        }
        Assert.Single(GameObject.FindGameObjectsWithTag("Health"));
    }

    [Fact]
    public void EasyModeStartsTheSpawnerLowerAndSlowsTheReload()
    {
        var maxEnemies = new List<float>();
        var reloadTimes = new List<float>();
        foreach (bool easy in new[] { false, true })
        {
            StartGame(easy);
            GameObject turret = Place(Scenes.turretEnemy, 0, -6, 0);
            // The seed is reset after placing the turret, so both modes draw the same numbers.
            // Easy mode must divide maxEnemies by 1.75 and multiply the reload time by 1.25. For
            // example, 7 enemies become 4.
            Random.InitState(3);
            PlayerLoop.Step(Frame);
            maxEnemies.Add(Field<float>(GameObject.Find("Spawner").GetComponent<EnemySpawnScript>(), "maxEnemies"));
            reloadTimes.Add(Field<float>(turret.GetComponent<EnemyRangedScript>(), "bulletReloadTime"));
        }
        Assert.Equal(maxEnemies[0] / 1.75f, maxEnemies[1], 2);
        Assert.Equal(reloadTimes[0] * 1.25f, reloadTimes[1], 3);
    }

    /// <summary>
    /// Both options start on after StartMenu loads, so each flag passed as false clicks its button
    /// once to turn it off.
    /// </summary>
    private static void StartGame(bool easy = true, bool locator = true)
    {
        SceneManager.LoadScene("StartMenu");
        PlayerLoop.Step(Frame);
        if (!easy)
        {
            Scenes.ui.EasyModeButton();
        }
        if (!locator)
        {
            Scenes.ui.TeleportLocatorButton();
        }
        Scenes.ui.StartButton();
        PlayerLoop.Step(Frame);
    }

    /// <summary>
    /// Holds each named axis at 1 for the given frames, then sets it back to 0. Axes that are not
    /// named are left as they are.
    /// </summary>
    private static void Hold(int frames, params string[] axes)
    {
        foreach (string axis in axes)
        {
            Input.SetAxis(axis, 1);
        }
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Step(Frame);
        }
        foreach (string axis in axes)
        {
            Input.SetAxis(axis, 0);
        }
    }

    // Lets time pass in half seconds while the player stays alive
    private static void Pass(float seconds)
    {
        for (float time = 0; time < seconds; time += 0.5f)
        {
            PlayerScript.health = 5;
            PlayerLoop.Step(0.5f);
        }
    }

    /// <summary>
    /// facing is the z rotation in degrees, with 0 matching the player's starting heading.
    /// </summary>
    private static GameObject Place(GameObject prefab, float x, float y, float facing)
    {
        return Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.Euler(0, 0, facing));
    }

    // Facing away, its weak spot just beyond the resting sword's reach
    private static GameObject BeyondTheSword(GameObject prefab) => Place(prefab, 0, 2.2f, 0);

    /// <summary>
    /// One idle frame, two frames of click, then 25 frames, the same wait the sword test uses after
    /// a click, so the next strike is ready.
    /// </summary>
    private static void Strike()
    {
        PlayerLoop.Step(Frame);
        Hold(2, "Left click");
        Hold(25);
    }

    /// <summary>
    /// Unlike Program.Screen, this reads sprite.name without a null check.
    /// </summary>
    private static string Digits() => string.Join(",", Scenes.digits.Select(d => d.sprite.name));

    /// <summary>
    /// Reads a non-public instance field by name on the object's runtime type.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
