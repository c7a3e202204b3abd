/*
 * Builds the game's three scenes in code: Register gives SceneManager one builder per scene name,
 * and the chosen builder runs on each load, creating GameObjects, adding components and filling
 * their fields by name through Set. What it creates goes into public static fields, which outlive
 * a scene load, so every builder reassigns the fields it uses. In the main game the player is
 * built before the swords hung from it, and the heart and bullet before the enemies that refer to
 * them. Those templates then go through PlayerLoop.MakePrefab, which takes them off the object
 * list that frames and lookups walk.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Builds in code the objects that the game's three scene files would hold
public static class Scenes
{
    public static UIScript ui;
    public static Image teleportLocatorDisabled, easyModeDisabled;
    public static GameObject player, sword, easySword, locator, basicEnemy, rangedEnemy, turretEnemy, bullet, heart;
    public static SpriteRenderer teleportIndicator, star;
    public static SpriteRenderer[] digits;

    public static void Register()
    {
        SceneManager.Register("StartMenu", BuildStartMenu);
        SceneManager.Register("MainGame", BuildMainGame);
        SceneManager.Register("EndMenu", BuildEndMenu);
    }

    private static void BuildStartMenu()
    {
        Make("Settings").AddComponent<SettingsScript>();
        teleportLocatorDisabled = Make("TeleportLocatorDisabled").AddComponent<Image>();
        easyModeDisabled = Make("EasyModeDisabled").AddComponent<Image>();
        teleportLocatorDisabled.enabled = easyModeDisabled.enabled = false;
        // Set looks fields up by name, so a name that UIScript lacks leaves GetField null and the
        // scene build throws.
        ui = Make("UI").AddComponent<UIScript>().Set("teleportLocatorDisabled", teleportLocatorDisabled).Set("easyModeDisabled", easyModeDisabled);
    }

    private static void BuildMainGame()
    {
        // MainGame builds no UI, so ui is cleared rather than left holding the previous scene's
        // removed UIScript.
        ui = null;
        player = Make("Player", "Player");
        player.AddComponent<SpriteRenderer>();
        Collider(player, 0.4f, false);
        sword = Sword("Sword", 0.8f, 0.3f);
        easySword = Sword("EasySword", 0.9f, 0.45f);
        teleportIndicator = Make("TeleportIndicator", "Untagged", 0, 0, player.transform).AddComponent<SpriteRenderer>();
        player.AddComponent<PlayerScript>().Set("moveSpeed", 5).Set("teleportCooldown", 1).Set("longTeleportDistanceMult", 3)
            .Set("longTeleportCooldownMult", 2).Set("swordRenderer", sword.GetComponent<SpriteRenderer>())
            .Set("teleportIndicator", teleportIndicator.gameObject).Set("sword", sword).Set("easySword", easySword);

        GameObject camera = Make("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScript>().Set("target", player.transform).Set("smoothAmount", 5);

        locator = Make("Locator");
        locator.AddComponent<SpriteRenderer>();
        locator.AddComponent<LocatorScript>().Set("player", player);

        heart = Make("Heart", "Health");
        heart.AddComponent<SpriteRenderer>();
        Collider(heart, 0.3f, true);
        heart.AddComponent<HealthScript>().Set("lifetime", 10);
        bullet = Make("Bullet", "Enemy Bullet");
        bullet.AddComponent<SpriteRenderer>();
        Collider(bullet, 0.1f, false).enabled = false;
        bullet.AddComponent<EnemyBulletScript>().Set("bulletSpeed", 6).Set("bulletCooldown", 0.5f);
        // Turret reuses EnemyRangedScript with move speed 0 and a reload of 1.5 against Ranged's
        // 2; both ranged kinds point at the one bullet template.
        basicEnemy = Enemy<EnemyMeleeScript>("Enemy", 2).gameObject;
        rangedEnemy = Enemy<EnemyRangedScript>("Ranged", 1.5f).Set("bulletReloadTime", 2).Set("bullet", bullet).gameObject;
        turretEnemy = Enemy<EnemyRangedScript>("Turret", 0).Set("bulletReloadTime", 1.5f).Set("bullet", bullet).gameObject;
        // MakePrefab also removes each enemy's Weakspot child, so no template gets frame messages,
        // contact checks or Find results.
        foreach (GameObject prefab in new[] { heart, bullet, basicEnemy, rangedEnemy, turretEnemy })
        {
            PlayerLoop.MakePrefab(prefab);
        }

        Make("Spawner").AddComponent<EnemySpawnScript>().Set("minDistance", 5).Set("maxDistance", 9).Set("startingEnemies", 5)
            .Set("enemyCooldown", 1.5f).Set("minX", -500).Set("maxX", 500).Set("minY", -500).Set("maxY", 500)
            .Set("basicEnemy", basicEnemy).Set("rangedEnemy", rangedEnemy).Set("turretEnemy", turretEnemy);
        Make("Score").AddComponent<ScoreScript>();
        Hud(1, 2, 3, 10);
    }

    private static void BuildEndMenu()
    {
        ui = Make("UI").AddComponent<UIScript>();
        // Same score digits as MainGame but without the health digit 10.
        Hud(1, 2, 3);
    }

    // Score digits (myNumber 1 to 3), the health digit (10) and the easy mode star
    private static void Hud(params int[] numbers)
    {
        // Eleven sprites shared by every digit: an index i below 10 is named after i, e.g. 7 gives
        // "7", and index 10 is named "blank".
        Sprite[] sprites = Enumerable.Range(0, 11).Select(i => new Sprite { name = i < 10 ? i.ToString() : "blank" }).ToArray();
        digits = numbers.Select(n =>
        {
            SpriteRenderer digit = Make("Digit" + n).AddComponent<SpriteRenderer>();
            digit.gameObject.AddComponent<DisplayScoreScript>().Set("myNumber", n).Set("spriteRenderer", digit).Set("numbers", sprites);
            return digit;
        }).ToArray();
        star = Make("Star").AddComponent<SpriteRenderer>();
        star.gameObject.AddComponent<StarScript>().Set("spriteRenderer", star);
    }

    private static GameObject Sword(string name, float reach, float radius)
    {
        // The sword is parented to player, so Sword must run after player is assigned; EasySword
        // sits at 0.9 against 0.8, with a 0.45 trigger against 0.3.
        GameObject sword = Make(name, "Player Sword", 0, reach, player.transform);
        sword.AddComponent<SpriteRenderer>();
        Collider(sword, radius, true);
        sword.AddComponent<SwordScript>().Set("meleeCooldown", 0.5f).Set("meleeExtendTime", 0.2f).Set("meleeExtendDistance", 0.6f);
        return sword;
    }

    // An enemy prefab with its weak spot at its back
    private static T Enemy<T>(string name, float moveSpeed) where T : Component, new()
    {
        GameObject enemy = Make(name, "Enemy");
        enemy.AddComponent<SpriteRenderer>();
        Collider(enemy, 0.4f, false);
        // The weak spot sits 0.4 below the centre on local y, on the rim of the 0.4 body collider,
        // with its own 0.2 trigger.
        GameObject weakspot = Make("Weakspot", "Enemy Weakspot", 0, -0.4f, enemy.transform);
        weakspot.AddComponent<WeakspotScript>();
        Collider(weakspot, 0.2f, true);
        // This reads the heart field, so heart must be built first. Returning the script instead
        // of the object lets callers chain more Set calls before taking gameObject.
        return enemy.AddComponent<T>().Set("enemyRange", 8).Set("enemyRotateSpeed", 120).Set("enemyMoveSpeed", moveSpeed)
            .Set("enemyFov", 180).Set("maxMovingAngle", 30).Set("heart", heart).Set("reciprocalHeartDropChance", 5)
            .Set("difficultyScale", 0.05f).Set("difficultyCutoff", 120);
    }

    private static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, Transform parent = null)
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent;
        // localPosition is assigned after parenting, so x and y are offsets from the parent, or
        // world coordinates when parent is null.
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    private static CircleCollider2D Collider(GameObject obj, float radius, bool isTrigger)
    {
        CircleCollider2D collider = obj.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
        return collider;
    }
}
