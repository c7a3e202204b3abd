/*
 * Moves the player from the input axes, turns it to face the mouse, and handles a cooldown
 * teleport, damage with invulnerability and flashing, and health pickups. Health is static and
 * read by DisplayScoreScript, and reaching zero loads the end scene. Start resets health and the
 * shared score, so each load of this scene begins a fresh run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;
    private float moveHorizontal;
    private float moveVertical;

    [SerializeField]
    private float teleportDistance;
    [SerializeField]
    private float teleportCooldown;
    [SerializeField]
    private float teleportTimer;
    /// <summary>
    /// Also read by LocatorScript to place its marker at the long teleport's landing point.
    /// </summary>
    public float longTeleportDistanceMult;
    [SerializeField]
    private float longTeleportCooldownMult;
    private Vector3 teleportDirection;

    private Vector3 mousePos;
    private Vector3 rotation;

    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private float damageTime = 0.5f;
    [SerializeField]
    public static int health;
    [SerializeField]
    private SpriteRenderer swordRenderer;
    [SerializeField]
    private GameObject teleportIndicator;
    private SpriteRenderer teleportIndicatorRenderer;
    [SerializeField]
    private float damageTimer;
    [SerializeField]
    private float flashTimer;
    [SerializeField]
    private int flashCounter;

    [SerializeField]
    private GameObject sword;
    [SerializeField]
    private GameObject easySword;

    void Start()
    {
        if (SettingsScript.easyMode)
        {
            easySword.SetActive(true);
            sword.SetActive(false);
        }
        else
        {
            sword.SetActive(true);
            easySword.SetActive(false);
        }
            

        spriteRenderer = GetComponent<SpriteRenderer>();
        teleportIndicatorRenderer = teleportIndicator.GetComponent<SpriteRenderer>();
        teleportIndicatorRenderer.color = new Color(0, 0, 0, 0); //Make transparent to start
        teleportTimer = teleportCooldown; //Make teleportTimer ready
        ScoreScript.gameScore = 0;
        health = 5;
        // Starting damageTimer at the invulnerability length lets the first hit count at once.
        damageTimer = damageTime * 3f;
        flashTimer = 1.5f;
        flashCounter = 0;
    }

    // Update is called once per frame
    void Update()
    {
        teleportTimer += Time.deltaTime;

        moveHorizontal = Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime;
        moveVertical = Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;
        transform.position += new Vector3(moveHorizontal, moveVertical, 0);

        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        rotation = mousePos - transform.position;

        var zRot = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        // The sprite faces local +Y, so 90 is subtracted from the Atan2 angle, which is measured
        // from +X.
        transform.rotation = Quaternion.Euler(0, 0, zRot - 90);

        // The indicator shows opaque only while the teleport is cooling down and is hidden once it
        // is ready.
        if(teleportTimer > teleportCooldown)
        {
            teleportIndicatorRenderer.color = new Color(0, 0, 0, 0); //Stay transparent
        }
        else
        {
            teleportIndicatorRenderer.color = new Color(1, 1, 1, 1); //Go back to normal
        }
         

        if(Input.GetAxis("Space") > 0 && teleportTimer > teleportCooldown) //Teleport in direction of WASD
        {
            teleportDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
            // Normalising makes a plain teleport exactly 1 unit in any direction; with no
            // direction held the vector stays zero, so the player stays put but the cooldown still
            // restarts.
            teleportDirection = teleportDirection.normalized;
            if (Input.GetAxis("Shift") > 0)
            {
                teleportDirection *= longTeleportDistanceMult;
                // Setting the timer to cooldown * (1 - mult) stretches the wait to cooldown *
                // mult: cooldown 2 and mult 3 give -4, and climbing back past 2 takes 6 seconds.
                teleportTimer = ((-teleportCooldown * longTeleportCooldownMult) + teleportCooldown);
            }
            else
            {
                teleportTimer = 0;
            }
            transform.position += teleportDirection;
        }

        // flashTimer cycles: from -damageTime/2 up to 0 the normal colour shows, between 0 and
        // damageTime the sprites turn translucent, and past damageTime the colour returns and
        // flashCounter rises, so only three translucent phases follow each hit.
        if(flashTimer > 0 && flashTimer < damageTime && flashCounter < 3 && SettingsScript.gameTimer > 3) //Each time damaged, flash 3 times
        {
            FlashWhite();
        }
        else if (flashTimer > damageTime)
        {
            ReturnColour();
            flashCounter++;
            flashTimer = -damageTime/2;
        }
        damageTimer += Time.deltaTime;
        flashTimer += Time.deltaTime;
    }

    private void FlashWhite() //Methods to change colour of sprites
    {
        spriteRenderer.material.color = new Color(1, 1, 1, 0.33f);
        swordRenderer.material.color = new Color(1, 1, 1, 0.33f);
    }

    private void ReturnColour()
    {
        spriteRenderer.material.color = new Color(1, 1, 1, 1);
        swordRenderer.material.color = new Color(1, 1, 1, 1);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("Enemy Bullet"))
        {
            // A counted hit resets damageTimer, so further hits are ignored for damageTime * 3
            // seconds, which is 1.5 s with the default 0.5.
            if(damageTimer >= damageTime*3f) //After taking damage, don't take damage again until flashing stops
            {
                damageTimer = 0;
                flashCounter = 0; //FlashWhite can activate when flashCounter < 3
                health--;
            }
            if(health < 1) //End game when health reaches 0
            {
                health = 0;
                SceneManager.LoadScene("EndMenu");
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) //Increase health if collision with health gameobject
    {
        if(collision.gameObject.CompareTag("Health"))
        {
            // Health is capped at 5, but the pickup is consumed even when health is full.
            if(health < 5)
            {
                health++;
            }
            Destroy(collision.gameObject);
        }
    }
}
