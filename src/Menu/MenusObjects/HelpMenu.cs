/*
 * Public references that Unity serializes: the help screen's containers and its labels for pieces
 * and controls.
 */
using UnityEngine;

public class HelpMenu : MonoBehaviour
{
	public GameObject help;
	public GameObject helpMobile;
	public GameObject helpPc;
	public CCText helpPiece;
	public CCText helpBomb;
	public CCText helpStar;
	public CCText helpDiamond;
	public CCText helpPause;
	public CCText helpRight;
	public CCText helpLeft;
	public CCText helpRotate;
	public CCText helpDown;
}
