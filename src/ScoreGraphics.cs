/*
 * Writes the score into the game's shared score text as a decimal number, resets it to "0", or
 * blanks it to hide the score.
 */
using UnityEngine;

public class ScoreGraphics
{
	public static void SetScore(int score)
	{
		PuyoGame.instance.scoreText.Text = score.ToString();
	}
	
	public static void ResetScore()
	{
		PuyoGame.instance.scoreText.Text = "0";
	}
	
	public static void HideScore()
	{
		PuyoGame.instance.scoreText.Text = string.Empty;
	}
	
}
