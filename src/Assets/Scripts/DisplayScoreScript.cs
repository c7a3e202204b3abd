/*
 * Sets one sprite each frame, either to a digit of the shared score or, when myNumber is 10 or
 * more, to the sprite indexed by the player's health.
 */
using System;
using UnityEngine;

public class DisplayScoreScript : MonoBehaviour
{
    [SerializeField]
    private int myNumber;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    Sprite[] numbers = new Sprite[11];

    private string numberToDisplay;

    private int factor;

    void Update()
    {
        if (myNumber < 10)
        {
            if(ScoreScript.gameScore < 10)
            {
                factor = 3;
            }
            else if(ScoreScript.gameScore < 100)
            {
                factor = 2;
            }
            else
            {
                factor = 1;
            }

            try
            {
                // factor right-aligns the score so slots 1 to 3 hold hundreds, tens and units:
                // score 42 gives factor 2, slot 3 reads index 1 ('2'), and slot 1 asks for index
                // -1, which throws.
                numberToDisplay = ScoreScript.gameScore.ToString()[myNumber - factor].ToString();
            }
            catch (IndexOutOfRangeException) //If number out of string bounds, display a 10
            {
                numberToDisplay = "10";
            }
            // The parsed digit 0..9, or 10 for an empty slot, indexes the eleven sprites.
            spriteRenderer.sprite = numbers[int.Parse(numberToDisplay)];
        }
        else
        {
            spriteRenderer.sprite = numbers[PlayerScript.health];
        }
    }
}
