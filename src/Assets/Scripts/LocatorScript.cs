using UnityEngine;

public class LocatorScript : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Vector3 location;

    [SerializeField]
    private GameObject player;
    private PlayerScript playerScript;

    void Start()
    {
        // An inactive object gets no Update, so with the setting off the locator stays hidden for
        // this scene.
        gameObject.SetActive(SettingsScript.teleportLocator); //Works on GameObject active and teleportLocator so that teleports work with the locator and vice versa
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        playerScript = player.GetComponent<PlayerScript>();
    }

    void Update()
    {
        if(SettingsScript.teleportLocator)
        {
            // Same axes the player uses to pick a teleport direction.
            location = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0); //Location in axes
            if (location != new Vector3(0,0,0))
            {
                spriteRenderer.enabled = true; //Needs to be enabled and disabled as parent gameObject off would turn off the teleport too
                // Unit direction times longTeleportDistanceMult matches the long teleport's jump
                // length.
                transform.localPosition = player.transform.position + location.normalized * playerScript.longTeleportDistanceMult; //Create vector3 for location and position it just offset from the player in direction of movement
            }
            else
            {
                spriteRenderer.enabled = false;
            }
        }
    }
}
