/*
 * Once a second, moves the spawn point to a fresh random spot near the player. Every enemyCooldown
 * seconds it spawns one enemy there if the scene holds fewer enemies than the current cap. The cap
 * grows linearly with elapsed time, so pressure rises the longer the game runs, and easy mode
 * lowers the starting cap and slows its growth.
 */
using System;
using UnityEngine;

public class EnemySpawnScript : MonoBehaviour
{
    [SerializeField]
    private float minDistance;
    [SerializeField]
    private float maxDistance;

    private float totalTimer;
    private float timer;
    private float enemyTimer;

    [SerializeField]
    private float startingEnemies;
    [SerializeField]
    private float enemyCooldown;
    [SerializeField]
    private float maxEnemies;
    [SerializeField]
    private int difficultyTime = 200;

    [SerializeField]
    private GameObject basicEnemy;
    [SerializeField]
    private GameObject rangedEnemy;
    [SerializeField]
    private GameObject turretEnemy;
    private GameObject enemy;
    private int enemyNo;

    [SerializeField]
    private float minX;
    [SerializeField]
    private float maxX;
    [SerializeField]
    private float minY;
    [SerializeField]
    private float maxY;
    private GameObject player;
    private Vector3 playerPos;
    private Vector3 idealPos;


    void Start()
    {
        player = GameObject.Find("Player");

        UpdatePos();

        if (SettingsScript.easyMode)
        {
            startingEnemies /= 1.75f;
            difficultyTime *= 2;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        enemyTimer += Time.deltaTime;
        totalTimer += Time.deltaTime;

        // Cap = (t / difficultyTime + 1) * startingEnemies: with 10 starting enemies and
        // difficultyTime 200, it is 10 at start, 15 at 100 s and 20 at 200 s.
        maxEnemies = ((totalTimer / difficultyTime) + 1) * startingEnemies;

        if(timer >= 1)
        {
            UpdatePos();
            timer = 0;
        }

       if(enemyTimer >= enemyCooldown)
       {
            SpawnEnemies();
            enemyTimer = 0;
       }
    }

    /// <summary>
    /// Subtracting 0.5 rounds the fractional cap: with a cap of 5.7, spawning continues while 5 or
    /// fewer enemies exist, so the count reaches 6.
    /// </summary>
    private void SpawnEnemies()
    {
        //If enemy count total is below max...
        if (GameObject.FindGameObjectsWithTag("Enemy").Length < maxEnemies - 0.5f)
        {
            //Get a random number to choose enemy type
            enemyNo = (UnityEngine.Random.Range(1, 100));
            // Range(1, 100) yields 1 to 99, so 60 values pick basic, 30 ranged and 9 turret.
            if (enemyNo <= 60) //60% basic
            {
                enemy = basicEnemy;
            }
            else if(enemyNo > 60 && enemyNo <= 90) //30% ranged
            {
                enemy = rangedEnemy;
            }
            else if(enemyNo > 90) //10% turret
            {
                enemy = turretEnemy;
            }
            //Spawn in enemies
            Instantiate(enemy, transform.position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)));
        }
    }

    private void UpdatePos()
    {
        playerPos = player.transform.position;

        // Points are drawn inside the minX..maxX, minY..maxY rectangle and retried until their
        // distance from the player lies strictly between minDistance and maxDistance; the loop
        // only ends if such a point exists in the rectangle.
        idealPos = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), 0f);

        while(Vector3.Distance(idealPos, playerPos) <= minDistance || Vector3.Distance(idealPos, playerPos) >= maxDistance) //keep generating spawn points while too close or far i.e. constantly checks
        {
            idealPos = new Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), 0);
        }

        transform.position = idealPos;
    }

}
