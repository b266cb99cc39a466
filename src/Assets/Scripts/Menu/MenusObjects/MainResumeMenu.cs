/*
 * Scene references for the main and pause menu buttons, which MainMenuState activates, positions
 * and compares against touches.
 */
using UnityEngine;

public class MainResumeMenu : MonoBehaviour
{
	public GameObject title;
	public CCText purchaseButton;
	public CCText resumeGameButton;
	public CCText newGameButton;
	public CCText accountButton;
	public CCText localHighscoreButton;
	public CCText globalHighscoreButton;
	public CCText helpButton;
	public CCText creditsButton;
	public CCText exitButton;
	public CCText mainMenuButton;
	public GameObject audioButton;
	public GameObject audioOff;
	/// <summary>
	/// Swapped onto the audio button's material depending on the menu mode.
	/// </summary>
	public Texture2D blackAudio;
	public Texture2D wightAudio;
}
