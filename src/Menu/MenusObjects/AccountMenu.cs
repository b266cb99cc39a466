/*
 * Holds the account menu's references; BuildGameScene fills all four fields.
 */
using UnityEngine;

public class AccountMenu : MonoBehaviour
{
	public CCText title;
	public CCText username;
	public GameObject okButton;
	public CCText okButtonText;
}
