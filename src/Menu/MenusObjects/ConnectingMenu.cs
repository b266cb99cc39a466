/*
 * Text shown while the global highscores are loading.
 */
using UnityEngine;

public class ConnectingMenu : MonoBehaviour
{
	public CCText connecting;
}
