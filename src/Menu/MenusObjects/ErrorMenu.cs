/*
 * Holds the error menu's references; BuildGameScene fills all four fields.
 */
using UnityEngine;

public class ErrorMenu : MonoBehaviour
{
	public CCText title;
	public CCText message;
	public GameObject okButton;
	public CCText okButtonText;
}
