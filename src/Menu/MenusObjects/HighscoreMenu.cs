/*
 * Local highscore table; each array starts with ten entries, matching HighscoresMenuState's loop
 * limit of 10.
 */
using UnityEngine;

public class HighscoreMenu : MonoBehaviour
{
	    
	public CCText highscore;
	public CCText nameScore;
	public CCText score;
	public CCText level;
	public CCText[] playerName = new CCText[10];
	public CCText[] playerScore = new CCText[10];
	public CCText[] playerLevel = new CCText[10];
}
