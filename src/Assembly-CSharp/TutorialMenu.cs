/*
 * Holds the tutorial screen's text entries, one for each tutorial topic.
 */
using UnityEngine;

public class TutorialMenu : MonoBehaviour {

	public CCText detonator;
	public CCText twoColor;
	public CCText angryPiece;
	public CCText bomb;
	public CCText rocket;
	public CCText diamond;
	public CCText unknown;
	public CCText karma;
}
