/*
 * Holds a bullet still until bulletTimer passes bulletCooldown, then moves it along its local Y
 * each frame; it is destroyed on any collision or once the timer exceeds 10 seconds.
 */
using UnityEngine;

public class EnemyBulletScript : MonoBehaviour
{
    Collider2D myCollider;

    [SerializeField]
    private float bulletSpeed;
    [SerializeField]
    private float bulletTimer;
    [SerializeField]
    private float bulletCooldown;
    void Start()
    {
        myCollider = GetComponent<Collider2D>();
        myCollider.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // bulletTimer starts from its inspector value, so a non-zero start shortens both the delay
        // and the 10 second lifetime.
        bulletTimer += Time.deltaTime;
        if(bulletTimer > bulletCooldown)
        {
            transform.Translate(new Vector3(0, bulletSpeed * Time.deltaTime, 0));
        }

        if(bulletTimer > 10f)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(gameObject);
    }
}
