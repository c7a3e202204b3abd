/*
 * Thrusts the sword forward along its local Y on left click, pulls it back after meleeExtendTime,
 * and counts weakspot hits in the static swordScore, which ScoreScript copies into the game score.
 */
using UnityEngine;

public class SwordScript : MonoBehaviour
{
    private float melee;
    [SerializeField]
    private float meleeCooldown;
    private float meleeTimer;
    [SerializeField]
    private float meleeExtendTime;
    [SerializeField]
    private float meleeExtendDistance;
    private bool extended;

    public static int swordScore;

    void Start()
    {
        // Starting the timer at the cooldown lets the first swing happen at once.
        meleeTimer = meleeCooldown;
        swordScore = 0;
    }

    void Update()
    {
        meleeTimer += Time.deltaTime;
        melee = Input.GetAxis("Left click");
        if(melee > 0 && meleeTimer > meleeCooldown)
        {
            meleeTimer = 0;
            transform.localPosition += new Vector3(0, meleeExtendDistance, 0);
            extended = true;
        }

        // Each extend pairs with exactly one retract only while meleeExtendTime is shorter than
        // meleeCooldown.
        if(meleeTimer > meleeExtendTime && extended)
        {
            transform.localPosition -= new Vector3(0, meleeExtendDistance, 0);
            extended = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) //Increase score on hitting an enemy with weakspot
    {
        if(collision.gameObject.CompareTag("Enemy Weakspot"))
        {
            swordScore++;
        }
    }
}
