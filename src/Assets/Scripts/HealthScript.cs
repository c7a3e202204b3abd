/*
 * Counts down a pickup's lifetime, doubled in easy mode, and destroys it at zero; over the second
 * half, alpha falls linearly, so a lifetime of 10 gives alpha 0.5 with 2.5 s left.
 */
using UnityEngine;

public class HealthScript : MonoBehaviour
{
    private float timer;
    [SerializeField]
    private float lifetime;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (SettingsScript.easyMode)
        {
            lifetime *= 2;
        }

        timer = lifetime;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            Destroy(gameObject);
        }

        if((timer / lifetime) < 0.5f) //if heart has been down for > 50% lifetime, fade
        {
            spriteRenderer.color = new Color(1, 1, 1, timer/(lifetime/2));
        }
    }
}
