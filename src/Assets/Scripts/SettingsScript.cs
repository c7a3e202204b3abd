/*
 * Holds options and a game clock as statics shared across scenes; Awake turns both options on, and
 * gameTimer counts seconds from Start.
 */
using UnityEngine;

public class SettingsScript : MonoBehaviour
{
    public static bool teleportLocator;
    public static bool easyMode;
    public static float gameTimer;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        easyMode = true; //default on to tell player easy mode
        teleportLocator = true;
    }

    private void Start()
    {
        gameTimer = 0;
    }

    void Update()
    {
        gameTimer += Time.deltaTime;
    }
}
