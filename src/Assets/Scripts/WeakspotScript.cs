/*
 * Relays hits from the player's sword or bullets to the parent enemy, trying the melee script
 * first and falling back to the ranged script when that call throws NullReferenceException.
 */
using System;
using UnityEngine;

public class WeakspotScript : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player Sword" || collision.gameObject.tag == "Player Bullet")
        {
            try
            {
                transform.parent.GetComponent<EnemyMeleeScript>().CollisionDetected(this);
            }
            catch (NullReferenceException)
            {
                transform.parent.GetComponent<EnemyRangedScript>().CollisionDetected(this);
            }
        }
    }
}
