/*
 * Survives scene loads and copies SwordScript.swordScore into gameScore each frame, provided the
 * scene active at its Start was MainGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreScript : MonoBehaviour
{
    public static int gameScore;
    private Scene scene;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        scene = SceneManager.GetActiveScene();
    }

    void Update()
    {
        if(scene.name == "MainGame")
        {
            gameScore = SwordScript.swordScore;
        }
    }
}
