/*
 * Drives a ranged enemy: while the player exists and is within enemyRange, it turns toward them,
 * advances once roughly facing them and fires on a reload timer; otherwise it wanders. Angle must
 * run before Move and Shoot each frame, since it sets idealZRotation and advances bulletTimer.
 * Tuning values are jittered once at start, and each hit destroys the enemy after a chance of
 * dropping a heart.
 */
using UnityEngine;

public class EnemyRangedScript : MonoBehaviour
{
    private GameObject thePlayer;

    private Vector3 playerPos;
    private Vector3 rotation;

    [SerializeField]
    private float enemyRange;
    private float idealZRotation;
    [SerializeField]
    private float enemyRotateSpeed;
    [SerializeField]
    private float enemyMoveSpeed;
    private float targetZRotation;
    [SerializeField]
    private float enemyFov;
    [SerializeField]
    private float maxMovingAngle;
    private float calculatedAngle;
    [SerializeField]
    private float bulletReloadTime;

    [SerializeField]
    private GameObject heart;
    [SerializeField]
    private float reciprocalHeartDropChance;

    [SerializeField]
    private float difficultyScale;
    [SerializeField]
    private int difficultyCutoff;

    [SerializeField]
    private bool ignoreDifficultyCutoff;

    public GameObject bullet;
    public GameObject newBullet;

    /// <summary>
    /// Advances only while the player is inside enemyFov, so reloading pauses while the enemy is
    /// turned away.
    /// </summary>
    private float bulletTimer;
    private float enemyTimer;
    int idleType;
    bool decided;

    void Start()
    {
        thePlayer = GameObject.Find("Player");

        enemyMoveSpeed = RandomiseValue(enemyMoveSpeed);
        enemyRotateSpeed = RandomiseValue(enemyRotateSpeed);
        enemyRange = RandomiseValue(enemyRange);
        enemyFov = RandomiseValue(enemyFov);
        maxMovingAngle = RandomiseValue(maxMovingAngle);
        bulletReloadTime = RandomiseValue(bulletReloadTime);

        if (SettingsScript.easyMode)
        {
            ignoreDifficultyCutoff = true;
            difficultyScale /= 2;
            // With a reciprocal of 1, the drop roll is Random.Range(1, 1) while gameTimer *
            // difficultyScale stays below 1, which returns 1, so those kills always roll a drop.
            reciprocalHeartDropChance = 1;
            bulletReloadTime *= 1.25f;
        }
    }


    void Update()
    {
        enemyTimer += Time.deltaTime;
        if (thePlayer != null)
        {
            playerPos = thePlayer.transform.position;

            if (Vector2.Distance(playerPos, transform.position) < enemyRange)
            {
                Angle();
                Move();
                Shoot();
            }
            else
            {
                IdleDecide();
            }
        }

    }

    private void Angle()
    {
        rotation = playerPos - transform.position;

        var zRot = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        // Atan2 measures from +X while the sprite faces local +Y, hence the 90 subtraction: a
        // player straight above gives 90 - 90 = 0.
        idealZRotation = zRot - 90;

        // DeltaAngle gives the signed shortest difference in -180..180; ideal 30 and current 50
        // give 20, and subtracting its sign times the turn step rotates back toward 30.
        calculatedAngle = Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z);

        if (Mathf.Abs(calculatedAngle) < enemyFov)
        {
            bulletTimer += Time.deltaTime;
            targetZRotation = transform.rotation.eulerAngles.z - (Mathf.Sign(calculatedAngle) * (enemyRotateSpeed * Time.deltaTime));
            transform.rotation = Quaternion.Euler(0, 0, targetZRotation);
        }
    }

    private void Move()
    {
        if (Mathf.Abs(Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z)) < maxMovingAngle)
        {
            transform.Translate(enemyMoveSpeed * Time.deltaTime * new Vector3(0, 1, 0));
        }
    }

    private void Shoot()
    {
        if (bulletTimer > bulletReloadTime)
        {
            // The bullet is spawned as a child so it rides with the enemy, then pushed 0.5625
            // units along its own Y so it starts ahead of the enemy.
            newBullet = Instantiate(bullet, transform.position, transform.rotation, transform);
            newBullet.transform.Translate(0f, 0.5625f, 0);
            newBullet.SetActive(true);
            bulletTimer = 0;
        }

        // After half a second the latest bullet is unparented and from then on travels on its own.
        if(bulletTimer > 0.5f && newBullet != null)
        {
            newBullet.transform.parent = null;
        }
    }

    private void IdleDecide()
    {
        // Integer Random.Range excludes the maximum, so idleType is 1 to 4 and is redrawn on every
        // call; a 4 matches no branch, which leaves the enemy still that frame.
        idleType = UnityEngine.Random.Range(1, 5);

        if (enemyTimer % 5 < 1 && !decided)
        {
            idleType = UnityEngine.Random.Range(1, 5);
            decided = true;
        }
        else if (enemyTimer % 10 > 1 && decided)
        {
            decided = false;
        }

        if (idleType == 1)
        {
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
        if (idleType == 2)
        {
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed/1000));
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
        if (idleType == 3)
        {
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed / 1000));
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
    }

    private float RandomiseValue(float x)
    {
        // Integer Range(80, 120) gives 80 to 119, so a value of 5 becomes 4.0 to 5.95.
        x *= (UnityEngine.Random.Range(80, 120) / 100f);
        return x;
    }
    public void CollisionDetected(WeakspotScript weakspotScript)
    {
        // Random.Range(1, n) returns 1 with chance 1/(n-1) for n of 2 or more, and n grows with
        // game time: reciprocal 5 and scale 0.1 at 50 s give 1 in 9.
        if (UnityEngine.Random.Range(1, (int)(reciprocalHeartDropChance + SettingsScript.gameTimer * difficultyScale)) == 1)
        {
            if (SettingsScript.gameTimer < difficultyCutoff || ignoreDifficultyCutoff)
            {
                Instantiate(heart, transform.position, Quaternion.identity);
            }
        }

        Destroy(gameObject);
    }
}
