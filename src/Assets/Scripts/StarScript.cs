/*
 * Shows its sprite only if easy mode is on when it starts.
 */
using UnityEngine;

public class StarScript : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        spriteRenderer.enabled = SettingsScript.easyMode;
    }
}
