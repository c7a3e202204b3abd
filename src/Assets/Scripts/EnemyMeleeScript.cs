using UnityEngine;

public class EnemyMeleeScript : MonoBehaviour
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


    private float enemyTimer;
    int idleType;
    bool decided;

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

    void Start()
    {
        // Looked up by name once; a later destroyed player surfaces as the exception caught in
        // Update.
        thePlayer = GameObject.Find("Player");

        // Each stat is scaled by 0.80 to 1.19, because the integer Range excludes 120.
        enemyMoveSpeed = RandomiseValue(enemyMoveSpeed);
        enemyRotateSpeed = RandomiseValue(enemyRotateSpeed);
        enemyRange = RandomiseValue(enemyRange);
        enemyFov = RandomiseValue(enemyFov);
        maxMovingAngle = RandomiseValue(maxMovingAngle);

        // Easy mode makes hearts droppable at any time, halves how fast drop odds fall, and starts
        // the odds at certain.
        if (SettingsScript.easyMode)
        {
            ignoreDifficultyCutoff = true;
            difficultyScale /= 2;
            reciprocalHeartDropChance = 1;
        }
    }

    void Update()
    {
        enemyTimer += Time.deltaTime;
        try
        {
            playerPos = thePlayer.transform.position;

            if (Vector2.Distance(playerPos, transform.position) < enemyRange)
            {
                Angle();
                // Move reads idealZRotation, which Angle sets this frame, so Angle must run first.
                Move();
            }
            else
            {
                IdleDecide();
            }
        }
        catch (MissingReferenceException) //If player has died, still lots of enemies, but no player, will throw null error here otherwise
        {}
    }

    private void Angle()
    {
        rotation = playerPos - transform.position;

        var zRot = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        // Atan2 measures from +x, but the sprite faces its local +y, hence the 90 degree shift.
        idealZRotation = zRot - 90;

        calculatedAngle = Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z); //Calculate angle between enemy looking and towards player

        if(Mathf.Abs(calculatedAngle) < enemyFov) //If inside field of view
        {
            // Turns by a fixed step per second toward the player, and only while the player is
            // inside enemyFov.
            targetZRotation = transform.rotation.eulerAngles.z - (Mathf.Sign(calculatedAngle) * (enemyRotateSpeed * Time.deltaTime)); 
            transform.rotation = Quaternion.Euler(0, 0, targetZRotation); //Change enemy rotation
        }
    }

    private void Move()
    {
        // Walks forward only when nearly facing the player.
        if(Mathf.Abs(Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z)) < maxMovingAngle) //If within angle to move
        {
            transform.Translate(enemyMoveSpeed * Time.deltaTime * new Vector3(0, 1, 0)); 
        }
    }

    private void IdleDecide()
    {
        idleType = UnityEngine.Random.Range(1, 5);

        if(enemyTimer % 5 < 1 && !decided) //Choose a move type every 5 seconds
        {
            idleType = UnityEngine.Random.Range(1, 5);
            decided = true;
        }
        else if(enemyTimer % 10 > 1 && decided) //Change decided after 10 seconds so that move type can be changed again (system so that enemies start moving at different times)
        {
            decided = false;
        }

        // idleType 4 matches no branch, so the enemy stands still that frame.
        if (idleType == 1) //Wander around roughly in a straight line
        {
            // Idle speed is a third of chase speed.
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
        if (idleType == 2) //Wander around with a slight curve
        {
            // Turns enemyRotateSpeed/1000 degrees each frame, not scaled by deltaTime.
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed/1000));
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
        if (idleType == 3) //Wander around turning corners
        {
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed / 1000));
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0, 1, 0));
            return;
        }
    }

    private float RandomiseValue(float x) //makes each of my enemies variable
    {
        // Example: 5 times 93/100 gives 4.65.
        x *= (UnityEngine.Random.Range(80, 120)/100f);
        return x;
    }

    public void CollisionDetected(WeakspotScript weakspotScript) //Enemy has been hit
    {
        // The integer Range excludes its max. With odds 5, gameTimer 60 and scale 0.1, the max is
        // 11, so 1 comes up one time in 10. Easy mode, 1 + 20 * 0.05 gives max 2, always 1.
        if(UnityEngine.Random.Range(1, (int)(reciprocalHeartDropChance + SettingsScript.gameTimer * difficultyScale)) == 1) //Enemy dropping heart
        {
            if(SettingsScript.gameTimer < difficultyCutoff || ignoreDifficultyCutoff) //Only in easy mode, it ignores difficultyCutoff
            {
                Instantiate(heart, transform.position, Quaternion.identity);
            }
        }

        // The enemy is removed whether or not a heart drops.
        Destroy(gameObject);
    }
}
