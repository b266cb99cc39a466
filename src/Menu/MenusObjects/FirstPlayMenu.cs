/*
 * First-play screen; touches are compared against the two button objects, not against their texts.
 */
using UnityEngine;

public class FirstPlayMenu : MonoBehaviour
{
	public CCText welcome;
	public CCText tutorialInvitation;
	
	public CCText skipButtonText;
	public GameObject skipButton;
	
	public CCText yesButtonText;
	public GameObject yesButton;
}
